namespace ZENSANIA.NormeRex.Common.CommonTypes.Documents
{
    /// <summary>
    /// Options of the client's save-file dialog.
    /// </summary>
    public class ClientFileHandlerSaveDialogParameters
    {
    }
}
