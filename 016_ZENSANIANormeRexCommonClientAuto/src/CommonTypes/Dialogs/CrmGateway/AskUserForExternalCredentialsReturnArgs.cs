namespace ZENSANIA.NormeRex.Common.CommonTypes.Dialogs.CrmGateway
{
    /// <summary>
    /// The credentials the user entered.
    /// </summary>
    public class AskUserForExternalCredentialsReturnArgs
    {
    }
}
