namespace ZENSANIA.NormeRex.Common.CommonTypes.Dialogs.ImportExport
{
    /// <summary>
    /// The user's answer in the duplicate-proposal dialog.
    /// </summary>
    public class ImportProposalDuplicateDialogResult
    {
    }
}
