/*
 * Drives the dialog that lists files differing between the customer script repository and the
 * database after an export. Each change item becomes a display row, and the rows sit behind a
 * collection view that applies the search filter and the default directory sort. The status line
 * joins the export summary with whether any differences exist. Ok only raises Confirmed for the
 * view to act on.
 */
using System.ComponentModel;
using System.Windows.Data;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using NormeRex.G3.Trolley.Services.Export;
using NormeRex.G3.Trolley.Services.Import;
using NormeRex.G3.Trolley.UI;

namespace NormeRex.G3.Trolley.ViewModels;

public sealed partial class ExportChangeDialogViewModel : ObservableObject
{
    private readonly ICollectionView _filteredRows;

    [ObservableProperty]
    private string _searchText = string.Empty;

    public ExportChangeDialogViewModel(
        IReadOnlyList<ExportChangeItem> items,
        string exportSummary,
        string customerScriptsCheckoutPath)
    {
        // hasChanges comes from the unfiltered item count, so this text does not change as the
        // search narrows the list.
        StatusText = FormatStatusText(exportSummary, items.Count > 0);
        var rows = new System.Collections.ObjectModel.ObservableCollection<ExportChangeRowViewModel>(
            items.Select(item => new ExportChangeRowViewModel(item, customerScriptsCheckoutPath)));
        // The rows collection is referenced only by this view, so all filtering and sorting
        // happens through _filteredRows.
        _filteredRows = CollectionViewSource.GetDefaultView(rows);
        _filteredRows.Filter = FilterRow;
        DialogDirectorySort.ApplyDefaultSortDescriptions(_filteredRows);
    }

    public string StatusText { get; }

    public ICollectionView FilteredRows => _filteredRows;

    public event EventHandler? Confirmed;

    [RelayCommand]
    private void Ok()
    {
        Confirmed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Non-row objects are hidden and a blank search shows every row. Otherwise the trimmed text is
    /// matched as a case-insensitive substring of name, directory, relative path or status, so
    /// "del" matches every row whose Status is "Deleted".
    /// </summary>
    private bool FilterRow(object item)
    {
        if (item is not ExportChangeRowViewModel row)
            return false;

        if (string.IsNullOrWhiteSpace(SearchText))
            return true;

        var searchText = SearchText.Trim();
        return row.Name.Contains(searchText, StringComparison.OrdinalIgnoreCase) ||
               row.Directory.Contains(searchText, StringComparison.OrdinalIgnoreCase) ||
               row.RelativePath.Contains(searchText, StringComparison.OrdinalIgnoreCase) ||
               row.Status.Contains(searchText, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// For example, a summary of " 3 files written. " with changes gives "3 files written. The list
    /// shows…". A blank summary with no changes gives "Export completed. There are no
    /// differences…".
    /// </summary>
    internal static string FormatStatusText(string exportSummary, bool hasChanges)
    {
        var summaryText = string.IsNullOrWhiteSpace(exportSummary) ? "Export completed." : exportSummary.Trim();
        var changesText = hasChanges
            ? "The list shows files that differ between the customer script repository and the database."
            : "There are no differences between the customer script repository and the database.";
        return $"{summaryText} {changesText}";
    }

    /// <summary>
    /// The view does not re-run its filter on its own, so each edit of the search text refreshes
    /// it.
    /// </summary>
    partial void OnSearchTextChanged(string value)
    {
        _filteredRows.Refresh();
    }
}

/// <summary>
/// Computes the display strings for one changed file once, at construction.
/// </summary>
public sealed class ExportChangeRowViewModel
{
    public ExportChangeRowViewModel(ExportChangeItem item, string customerScriptsCheckoutPath)
    {
        Name = item.Name;
        RelativePath = item.RelativePath;
        Directory = ImportPreviewDirectory.FromRelativePath(item.RelativePath);
        LocalPath = ImportPreviewDirectory.ToLocalPath(customerScriptsCheckoutPath, item.RelativePath);
        Status = FormatStatus(item.ChangeKind);
    }

    public string Name { get; }

    public string RelativePath { get; }

    public string Directory { get; }

    /// <summary>
    /// Recomputed from Directory on each read rather than stored.
    /// </summary>
    public string DirectorySortKey => DialogDirectorySort.SortKey(Directory);

    public string LocalPath { get; }

    public string Status { get; }

    /// <summary>
    /// Values outside the three known kinds fall back to the enum's own name.
    /// </summary>
    private static string FormatStatus(ExportFileChangeKind kind)
    {
        return kind switch
        {
            ExportFileChangeKind.New => "New",
            ExportFileChangeKind.Changed => "Changed",
            ExportFileChangeKind.Deleted => "Deleted",
            _ => kind.ToString()
        };
    }
}
