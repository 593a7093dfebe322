namespace ZENSANIA.NormeRex.Common.CommonTypes.ServersideDialogInvokeHelper
{
    /// <summary>
    /// The client's answer to a dialog the server asked for.
    /// </summary>
    public interface IUserDialogResponse
    {
    }
}
