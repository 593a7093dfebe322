/*
 * Shows a folder dialog with the given title and returns the chosen folder, or null on cancel; the
 * start folder is used only when it exists.
 */
using Microsoft.Win32;

namespace NormeRex.G3.Trolley.Services.UI;

/// <summary>
/// Folder picker based on <see cref="Microsoft.Win32.OpenFolderDialog"/>.
/// </summary>
public sealed class FolderPicker : IFolderPicker
{
    public string? PickFolder(string? initialDirectory, string title)
    {
        OpenFolderDialog dialog = new()
        {
            Title = title
        };

        if (!string.IsNullOrWhiteSpace(initialDirectory) && Directory.Exists(initialDirectory))
        {
            dialog.InitialDirectory = initialDirectory;
        }

        return dialog.ShowDialog() == true ? dialog.FolderName : null;
    }
}
