namespace ZENSANIA.NormeRex.Common.CommonTypes.Dialogs.CrmGateway
{
    /// <summary>
    /// Input of the client's dialog that asks for CRM credentials.
    /// </summary>
    public class AskUserForExternalCredentialsArgs
    {
    }
}
