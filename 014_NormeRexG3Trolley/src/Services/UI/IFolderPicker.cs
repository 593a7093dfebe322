namespace NormeRex.G3.Trolley.Services.UI;

/// <summary>
/// Abstracts an "OK / Cancel" folder picker dialog.
/// </summary>
public interface IFolderPicker
{
    /// <summary>
    /// Shows a folder picker and returns the chosen path, or <c>null</c> if the user cancelled.
    /// The initial selection is <paramref name="initialDirectory"/> when present.
    /// </summary>
    /// <param name="initialDirectory">Existing directory used to seed the dialog; may be null or empty.</param>
    /// <param name="title">Dialog title.</param>
    string? PickFolder(string? initialDirectory, string title);
}
