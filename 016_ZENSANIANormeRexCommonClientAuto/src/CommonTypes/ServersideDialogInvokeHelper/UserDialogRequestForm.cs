namespace ZENSANIA.NormeRex.Common.CommonTypes.ServersideDialogInvokeHelper
{
    /// <summary>
    /// A dialog the server asks the client to show.
    /// </summary>
    public class UserDialogRequestForm
    {
    }
}
