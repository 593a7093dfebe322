namespace ZENSANIA.NormeRex.Common.CommonTypes.Dialogs.ImportExport
{
    /// <summary>
    /// Input of the client's duplicate-proposal dialog on import.
    /// </summary>
    public class ImportProposalDuplicateDialogData
    {
    }
}
