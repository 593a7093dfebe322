namespace NormeRex.G3.Trolley.Services.Import;

/// <summary>
/// Shows the pre-check grid and returns the discovered path GUIDs the user deselected.
/// </summary>
public interface IImportPreviewDialog
{
    /// <summary>
    /// Returns null when the user cancelled the grid, otherwise the deselected path GUIDs.
    /// </summary>
    Task<IReadOnlyList<string>?> ShowAsync(IReadOnlyList<ImportPreviewItem> items,
        string customerScriptsCheckoutPath, CancellationToken cancellationToken = default);
}
