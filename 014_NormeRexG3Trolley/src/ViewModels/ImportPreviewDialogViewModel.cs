/*
 * Builds the import-preview dialog state. The incoming items first pass through
 * ScriptDocumentationImportPreview.Apply, and each item it returns becomes one row. The rows are
 * shown through their default collection view, with a text filter and the default directory sort
 * applied. Changing SearchText refreshes that view. Ok and Cancel only raise events; the host then
 * calls GetSelectedRelativePaths to read which rows are checked.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using NormeRex.G3.Trolley.Services.Import;
using NormeRex.G3.Trolley.UI;

namespace NormeRex.G3.Trolley.ViewModels;

public sealed partial class ImportPreviewDialogViewModel : ObservableObject
{
    private readonly ObservableCollection<ImportPreviewRowViewModel> _rows;
    private readonly ICollectionView _filteredRows;

    internal const string ScriptDocumentationImportDeniedMessage =
        "This user cannot import script documentation. Documentation files are omitted from this list and will not be written to the database.";

    public ImportPreviewDialogViewModel(
        IReadOnlyList<ImportPreviewItem> items,
        string customerScriptsCheckoutPath)
    {
        ScriptDocumentationImportPreviewResult preview =
            ScriptDocumentationImportPreview.Apply(items);

        // The status and warning use the items left after Apply, not the raw input, so the dialog
        // can report no changes even when the caller passed items.
        StatusText = FormatStatusText(preview.Items.Count > 0, preview.UserCannotImportDocumentation);
        ScriptDocumentationImportWarning = preview.UserCannotImportDocumentation
            ? ScriptDocumentationImportDeniedMessage
            : null;

        _rows = new ObservableCollection<ImportPreviewRowViewModel>(
            preview.Items.Select(item => new ImportPreviewRowViewModel(
                item,
                customerScriptsCheckoutPath)));
        _filteredRows = CollectionViewSource.GetDefaultView(_rows);
        // FilterRow reads SearchText on every pass, so the view only picks up new text when
        // OnSearchTextChanged calls Refresh.
        _filteredRows.Filter = FilterRow;
        DialogDirectorySort.ApplyDefaultSortDescriptions(_filteredRows);
    }

    public string StatusText { get; }
    public string? ScriptDocumentationImportWarning { get; }
    public bool HasScriptDocumentationImportWarning =>
        !string.IsNullOrWhiteSpace(ScriptDocumentationImportWarning);

    public ICollectionView FilteredRows => _filteredRows;

    public event EventHandler? Confirmed;
    public event EventHandler? Cancelled;

    public IReadOnlyList<string> GetSelectedRelativePaths()
    {
        // This reads the unfiltered rows, so a checked row hidden by the current search is still
        // returned.
        return _rows
            .Where(row => row.IsIncluded)
            .Select(row => row.RelativePath)
            .ToList();
    }

    [CommunityToolkit.Mvvm.Input.RelayCommand]
    private void Ok() => Confirmed?.Invoke(this, EventArgs.Empty);

    [CommunityToolkit.Mvvm.Input.RelayCommand]
    private void Cancel() => Cancelled?.Invoke(this, EventArgs.Empty);

    private bool FilterRow(object item)
    {
        if (item is not ImportPreviewRowViewModel viewModel)
            return false;

        // Empty or whitespace-only search text shows every row; otherwise the text is trimmed, so
        // "  foo " matches a row whose Name is "Foo.sql".
        if (string.IsNullOrWhiteSpace(SearchText))
            return true;

        string searchText = SearchText.Trim();

        return viewModel.Name.Contains(
                   searchText,
                   StringComparison.OrdinalIgnoreCase)
               || viewModel.Directory.Contains(
                   searchText,
                   StringComparison.OrdinalIgnoreCase)
               || viewModel.RelativePath.Contains(
                   searchText,
                   StringComparison.OrdinalIgnoreCase)
               || viewModel.Status.Contains(
                   searchText,
                   StringComparison.OrdinalIgnoreCase)
               || viewModel.Details.Contains(
                   searchText,
                   StringComparison.OrdinalIgnoreCase);
    }

    internal static string FormatStatusText(
        bool hasChanges,
        bool userCannotImportDocumentation = false)
    {
        // A non-empty list takes precedence over the documentation flag; the flag only changes the
        // wording when nothing is left to import.
        if (hasChanges)
        {
            return "The list shows scripts that differ between the customer script repository " +
                   "and the database. Checked rows will be imported.";
        }

        if (userCannotImportDocumentation)
            return "There are no script changes to import.";

        return "There are no differences between the customer script repository and the database.";
    }

    [ObservableProperty]
    private string _searchText = string.Empty;

    partial void OnSearchTextChanged(string value)
    {
        // Refresh re-runs FilterRow for every row and reapplies the sort.
        _filteredRows.Refresh();
    }
}
