/*
 * Prepares the customer work areas in a workbench and keeps them out of git. EnsureWorkAreas walks
 * the two managed folders: it replaces leftover links with real folders, creates missing folders
 * with a .gitkeep file, and fails when a plain file is in the way. EnsureGitExclude hands the
 * fixed patterns to GitInfoExclude.
 */
using NormeRex.G3.Trolley.Services.Git;

namespace NormeRex.G3.Trolley.Services.Workbench;

public sealed class WorkbenchWorkspaceService : IWorkbenchWorkspaceService
{
    /// <summary>
    /// Empty work-area folders for G3 and G2 (customer scripts and related files).
    /// </summary>
    private static readonly string[] ManagedFolderNames =
    [
        WorkbenchLayout.CustomerScriptsFolderName,
        WorkbenchLayout.CustomerScriptsG2FolderName
    ];

    /// <summary>
    /// A leading slash anchors each pattern to the workbench root, so a nested folder of the same
    /// name is not excluded.
    /// </summary>
    private static readonly string[] GitExcludeEntryPatterns =
    [
        "/CustomerScripts",
        "/CustomerScripts-g2",
        "/CustomerScriptsRepository",
        "/CustomerScriptsRepository.url",
        "/ReadOnlyDatabaseConnections.json",
        "/.vscode"
    ];

    public WorkspaceOperationResult EnsureWorkAreas(string workbenchRoot)
    {
        List<string> messages = [];

        foreach (string folderName in ManagedFolderNames)
        {
            string folderPath = Path.Combine(workbenchRoot, folderName);

            // Links are checked first because Directory.Exists would follow a link and report its
            // target as a ready folder.
            if (IsReparsePoint(folderPath))
            {
                RemoveLink(folderPath);
                RecreatePlaceholder(folderPath);
                messages.Add($"Replaced leftover link with work area {folderName}.");
                continue;
            }

            if (File.Exists(folderPath))
            {
                // The messages gathered so far are kept, so a failure on the second folder still
                // reports what happened to the first.
                List<string> failure =
                [
                    ..messages,
                    $"Workbench path is a file and cannot be used as a work area: {folderPath}"
                ];
                return new WorkspaceOperationResult(false, failure);
            }

            if (!Directory.Exists(folderPath))
            {
                RecreatePlaceholder(folderPath);
                messages.Add($"Created work area {folderName}.");
                continue;
            }

            messages.Add($"Work area {folderName} is ready.");
        }

        return new WorkspaceOperationResult(true, messages);
    }

    public WorkspaceOperationResult EnsureGitExclude(string workbenchRoot) =>
        GitInfoExclude.EnsurePatterns(
            workbenchRoot,
            GitExcludeEntryPatterns,
            skipWhenNoGitMessage: "Skipped .git/info/exclude update (no .git directory).",
            alreadyContainsMessage:
                ".git/info/exclude already contains customer work area patterns.");

    private static void RecreatePlaceholder(string folderPath)
    {
        Directory.CreateDirectory(folderPath);
        // Writes an empty .gitkeep, overwriting one that is already there.
        System.IO.File.WriteAllText(Path.Combine(folderPath, WorkbenchLayout.GitKeepFileName), string.Empty);
    }

    private static bool IsReparsePoint(string path)
    {
        try
        {
            // A missing path throws here, and the catch turns that into false so the later checks
            // handle it.
            return (File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0;
        }
        catch
        {
            return false;
        }
    }

    private static void RemoveLink(string linkPath)
    {
        if (Directory.Exists(linkPath))
        {
            // Non-recursive delete removes reparse point / link only.
            Directory.Delete(linkPath);
            return;
        }

        // A file link is removed with File.Delete, which deletes the link rather than its target.
        if (File.Exists(linkPath))
        {
            File.Delete(linkPath);
        }
    }
}
