/*
 * Turns one ImportPreviewItem into a dialog row. It derives the directory and the local checkout
 * path from the relative path and maps the change kind to a status label. Details are split into
 * lines so that a collapsed row shows only the first line. A row starts checked only when it has
 * no errors.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using NormeRex.G3.Trolley.Services.Import;
using NormeRex.G3.Trolley.UI;

namespace NormeRex.G3.Trolley.ViewModels;

/// <summary>
/// Display row for one script in the import-preview dialog.
/// </summary>
public sealed partial class ImportPreviewRowViewModel : ObservableObject
{
    private readonly string[] _detailLines;

    public ImportPreviewRowViewModel(
        ImportPreviewItem item,
        string customerScriptsCheckoutPath)
    {
        Name = item.Name;
        RelativePath = item.RelativePath;
        Directory = ImportPreviewDirectory.FromRelativePath(item.RelativePath);
        LocalPath = ImportPreviewDirectory.ToLocalPath(
            customerScriptsCheckoutPath,
            item.RelativePath);
        Status = FormatStatus(item.ChangeKind);
        ErrorCount = item.ErrorCount;
        WarningCount = item.WarningCount;
        Details = item.Details;
        _detailLines = SplitDetailLines(item.Details);
        // A row with any errors starts unchecked, but the user can still check it.
        _isIncluded = item.ErrorCount == 0;
    }

    public string Name { get; }
    public string RelativePath { get; }
    public string Directory { get; }
    public string DirectorySortKey => DialogDirectorySort.SortKey(Directory);
    public string LocalPath { get; }
    public string Status { get; }
    public int ErrorCount { get; }
    public int WarningCount { get; }
    public string Details { get; }

    /// <summary>
    /// Details with a single line have nothing to expand.
    /// </summary>
    public bool HasAdditionalDetails => _detailLines.Length > 1;

    /// <summary>
    /// For Details "a\nb", the collapsed view shows "a" and the expanded view shows "a\nb"
    /// unchanged.
    /// </summary>
    public string DisplayDetails =>
        HasAdditionalDetails && !IsDetailsExpanded
            ? _detailLines[0]
            : Details;

    private static string[] SplitDetailLines(string details)
    {
        // Null or empty details give no lines. RemoveEmptyEntries drops blank lines, so "a\n\nb"
        // yields two lines.
        return string.IsNullOrEmpty(details)
            ? []
            : details.Split(
                ["\r\n", "\n", "\r"],
                StringSplitOptions.RemoveEmptyEntries);
    }

    private static string FormatStatus(ImportFileChangeKind kind)
    {
        return kind switch
        {
            ImportFileChangeKind.New => "New",
            ImportFileChangeKind.Changed => "Changed",
            ImportFileChangeKind.Deleted => "Deleted",
            _ => kind.ToString()
        };
    }

    [ObservableProperty]
    private bool _isIncluded;

    [ObservableProperty]
    private bool _isDetailsExpanded;

    partial void OnIsDetailsExpandedChanged(bool value)
    {
        // DisplayDetails is computed and has no backing field, so its change notification must be
        // raised here.
        OnPropertyChanged(nameof(DisplayDetails));
    }
}
