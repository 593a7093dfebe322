/*
 * Locates a VS Code executable by probing a fixed list of install locations and then each PATH
 * directory, and starts it on a folder. TryFindExecutable takes the first candidate that exists on
 * disk. OpenFolder starts the given executable through the shell with the folder as one quoted
 * argument.
 */
using System.Diagnostics;
using System.IO;

namespace NormeRex.G3.Trolley.Services.UI;

/// <summary>
/// Discovers VS Code and opens the workbench folder by launching Code.exe.
/// The folder argument is quoted so paths with spaces are handled correctly.
/// </summary>
public sealed class VsCodeLauncher : IVsCodeLauncher
{
    /// <inheritdoc />
    public bool TryFindExecutable(out string executablePath)
    {
        // Candidates are produced lazily, so probing stops at the first hit. Per-user installs win
        // over machine-wide ones, and stable builds win over Insiders at each location.
        foreach (var candidate in EnumerateCandidatePaths())
        {
            if (File.Exists(candidate))
            {
                executablePath = candidate;
                return true;
            }
        }

        executablePath = string.Empty;
        return false;
    }

    /// <inheritdoc />
    public void OpenFolder(string folderPath, string executablePath)
    {
        // Quoting keeps a folder such as "C:\My Work" as a single argument instead of two.
        var startInfo = new ProcessStartInfo
        {
            FileName = executablePath,
            Arguments = $"\"{folderPath}\"",
            UseShellExecute = true,
        };

        Process.Start(startInfo);
    }

    internal static IEnumerable<string> EnumerateCandidatePaths()
    {
        var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        if (!string.IsNullOrEmpty(localAppData))
        {
            yield return Path.Combine(localAppData, "Programs", "Microsoft VS Code", "Code.exe");
            yield return Path.Combine(localAppData, "Programs", "Microsoft VS Code Insiders", "Code - Insiders.exe");
        }

        var programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        if (!string.IsNullOrEmpty(programFiles))
        {
            yield return Path.Combine(programFiles, "Microsoft VS Code", "Code.exe");
            yield return Path.Combine(programFiles, "Microsoft VS Code Insiders", "Code - Insiders.exe");
        }

        // With no PATH the search ends after the install locations. Empty PATH entries are dropped
        // by the split.
        var path = Environment.GetEnvironmentVariable("PATH");
        if (string.IsNullOrEmpty(path))
        {
            yield break;
        }

        foreach (var directory in path.Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries))
        {
            yield return Path.Combine(directory, "Code.exe");
            yield return Path.Combine(directory, "code.exe");
        }
    }
}
