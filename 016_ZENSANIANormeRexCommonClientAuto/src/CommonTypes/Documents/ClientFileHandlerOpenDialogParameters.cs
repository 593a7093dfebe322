namespace ZENSANIA.NormeRex.Common.CommonTypes.Documents
{
    /// <summary>
    /// Options of the client's open-file dialog.
    /// </summary>
    public class ClientFileHandlerOpenDialogParameters
    {
    }
}
