namespace NormeRex.G3.Trolley.Services.UI;

/// <summary>
/// Abstracts an "OK / Cancel" file picker dialog.
/// </summary>
public interface IFilePicker
{
    /// <summary>
    /// Shows a file picker and returns the chosen file path, or <c>null</c> if the user
    /// cancelled. The initial selection is <paramref name="currentPath"/> when present.
    /// </summary>
    /// <param name="currentPath">Existing path used to seed the dialog; may be null or empty.</param>
    /// <param name="title">Dialog title.</param>
    /// <param name="filter">Standard WPF/WinForms dialog filter string, e.g. "Settings files|*.json".</param>
    string? PickFile(string? currentPath, string title, string filter);
}
