/*
 * Shows an open-file dialog that accepts only existing files and returns the chosen path, or null
 * on cancel. When the current path is an existing file, that file is pre-selected; otherwise the
 * dialog starts in that folder, or in its parent folder.
 */
using Microsoft.Win32;

namespace NormeRex.G3.Trolley.Services.UI;

public sealed class FilePicker : IFilePicker
{
    public string? PickFile(string? currentPath, string title, string filter)
    {
        OpenFileDialog dialog = new()
        {
            Title = title,
            Filter = filter,
            CheckFileExists = true
        };

        if (!string.IsNullOrWhiteSpace(currentPath))
        {
            if (File.Exists(currentPath))
            {
                dialog.InitialDirectory = Path.GetDirectoryName(currentPath);
                dialog.FileName = Path.GetFileName(currentPath);
            }
            else
            {
                // For a missing path such as C:\x\old.txt, the dialog opens in C:\x if that folder
                // exists, and otherwise keeps its default.
                string? initialDirectory = Directory.Exists(currentPath)
                    ? currentPath
                    : Path.GetDirectoryName(currentPath);

                if (!string.IsNullOrEmpty(initialDirectory) && Directory.Exists(initialDirectory))
                {
                    dialog.InitialDirectory = initialDirectory;
                }
            }
        }

        return dialog.ShowDialog() == true ? dialog.FileName : null;
    }
}
