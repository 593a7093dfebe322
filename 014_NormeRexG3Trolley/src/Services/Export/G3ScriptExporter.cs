/*
 * Writes a set of checked-out script files into a workbench folder and returns a success flag with
 * progress messages instead of throwing. Export first ensures the CustomerScripts folder exists
 * and empties it, keeping a Templates subfolder, unless it holds a .git folder, in which case
 * files are written over the existing content. Files under .vscode go to the workbench root and
 * every other file goes to CustomerScripts. VS Code task, launch and settings text is rewritten so
 * its paths point into CustomerScripts. Each write is checked to stay inside its target root, and
 * the final message reports a script count taken from scripts.index.json or, failing that, from
 * the .cs files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Export;

public sealed class G3ScriptExporter : IG3ScriptExporter
{
    /// <summary>
    /// Switches <c>pwsh</c> task commands to <c>powershell</c> and, unless an execution policy is already given,
    /// inserts <c>-NoProfile -ExecutionPolicy Bypass</c> before a leading <c>-File</c> argument.
    /// </summary>
    public static string RewriteVsCodeTasksShellCommand(string tasksJson)
    {
        // The match is ordinal and needs this exact spacing, so a command written as
        // "command":"pwsh" is left unchanged.
        var normalized = tasksJson.Replace("\"command\": \"pwsh\"", "\"command\": \"powershell\"", System.StringComparison.Ordinal);
        // One -ExecutionPolicy anywhere in the file skips the insertion for every task, including
        // tasks that have none.
        if (normalized.Contains("-ExecutionPolicy", System.StringComparison.Ordinal))
            return normalized;

        // Every args array that begins with "-File" is changed; for example "args": [ "-File",
        // "run.ps1" ] becomes "args": [ "-NoProfile", "-ExecutionPolicy", "Bypass", "-File",
        // "run.ps1" ], and $1 keeps the original opening text and whitespace.
        return VsCodeTaskArgsLeadingWithFileRegex.Replace(
            normalized,
            "$1\"-NoProfile\",\n                \"-ExecutionPolicy\",\n                \"Bypass\",\n                \"-File\"");
    }

    private static readonly Regex VsCodeTaskArgsLeadingWithFileRegex = new(
        "(\"args\": \\[\\s*)\"-File\"",
        RegexOptions.CultureInvariant);

    public WorkspaceOperationResult Export(string workbenchRoot, ScriptCheckoutFiles checkoutFiles, string normeRexExecutablePath)
    {
        var messages = new List<string>();
        var customerScriptsRoot = WorkbenchLayout.CustomerScriptsPath(workbenchRoot);

        try
        {
            if (!Directory.Exists(customerScriptsRoot))
                Directory.CreateDirectory(customerScriptsRoot);

            if (!Directory.Exists(Path.Combine(customerScriptsRoot, ".git")))
            {
                // Without a .git folder everything is removed except the top-level Templates
                // folder; with one, deleting would remove repository content.
                ClearDirectoryContents(customerScriptsRoot);
                messages.Add("Cleared existing G3 script work area.");
            }
            else
            {
                messages.Add("Customer script git checkout detected; overlaying exported files without removing repository content.");
            }

            var filesWritten = 0;
            foreach (var file in checkoutFiles.Files)
            {
                // VS Code files are written beside CustomerScripts rather than inside it, which is
                // why their paths are rewritten.
                var isVsCodeFile = IsVsCodeRelativePath(file.RelativePath);
                var checkoutRoot = isVsCodeFile ? workbenchRoot : customerScriptsRoot;
                var fileContent = GetCheckoutFileBytes(file);
                // Text is rewritten only when ContentBytes is null, so content supplied as
                // ContentBytes is written byte for byte; tasks.json gets the shell rewrite before
                // the path rewrite.
                if (isVsCodeFile && file.ContentBytes == null)
                {
                    if (IsVsCodeTasksFile(file.RelativePath))
                    {
                        fileContent = System.Text.Encoding.UTF8.GetBytes(
                            RewriteVsCodeTasksShellCommand(
                                System.Text.Encoding.UTF8.GetString(fileContent)));
                        fileContent = System.Text.Encoding.UTF8.GetBytes(
                            RewriteVsCodePathsForWorkbenchRoot(
                                System.Text.Encoding.UTF8.GetString(fileContent)));
                    }
                    else if (IsVsCodeLaunchFile(file.RelativePath))
                    {
                        fileContent = System.Text.Encoding.UTF8.GetBytes(
                            RewriteVsCodePathsForWorkbenchRoot(
                                System.Text.Encoding.UTF8.GetString(fileContent)));
                    }
                    else if (IsVsCodeSettingsFile(file.RelativePath))
                    {
                        fileContent = System.Text.Encoding.UTF8.GetBytes(
                            RewriteVsCodeSettings(
                                System.Text.Encoding.UTF8.GetString(fileContent)));
                    }
                }

                // The first failed write ends the export with false, and files already written are
                // left on disk.
                if (!TryWriteCheckoutFile(checkoutRoot, file.RelativePath, fileContent, out var writeError))
                {
                    messages.Add(writeError);
                    return new WorkspaceOperationResult(false, messages);
                }

                filesWritten++;
            }

            // The index count is used whenever scripts.index.json has content; otherwise .cs files
            // are counted.
            var scriptCount = TryCountIndexedScripts(checkoutFiles, out var indexedCount)
                ? indexedCount
                : CountScriptSourceFiles(checkoutFiles);
            messages.Add($"Exported {scriptCount} G3 script(s) ({filesWritten} file(s)) to CustomerScripts.");
            return new WorkspaceOperationResult(true, messages);
        }
        catch (Exception exception)
        {
            // Exceptions from creating or clearing folders, writing files or reading the index all
            // end here, and earlier messages are kept.
            messages.Add("G3 script export failed: " + exception.Message);
            return new WorkspaceOperationResult(false, messages);
        }
    }

    /// <summary>
    /// Backslashes are turned into slashes so that ".vscode\tasks.json" is recognised as well.
    /// </summary>
    private static bool IsVsCodeRelativePath(string relativePath) =>
        relativePath.Replace('\\', '/').StartsWith(".vscode/", System.StringComparison.OrdinalIgnoreCase);

    private static bool IsVsCodeTasksFile(string relativePath) =>
        string.Equals(relativePath.Replace('\\', '/'), ".vscode/tasks.json", System.StringComparison.OrdinalIgnoreCase);

    private static bool IsVsCodeLaunchFile(string relativePath) =>
        string.Equals(relativePath.Replace('\\', '/'), ".vscode/launch.json", System.StringComparison.OrdinalIgnoreCase);

    private static bool IsVsCodeSettingsFile(string relativePath) =>
        string.Equals(relativePath.Replace('\\', '/'), ".vscode/settings.json", System.StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// VS Code files are written to the workbench root, so their script paths are redirected into CustomerScripts.
    /// </summary>
    public static string RewriteVsCodePathsForWorkbenchRoot(string json)
    {
        // Only a cwd equal to the bare workspace folder is redirected; after rewriting it no
        // longer matches, so a second pass leaves it unchanged.
        var rewritten = json.Replace(
            "\"cwd\": \"${workspaceFolder}\"",
            "\"cwd\": \"${workspaceFolder}/CustomerScripts\"",
            System.StringComparison.Ordinal);

        // The new forms have CustomerScripts/ right after the workspace folder, so these
        // replacements do not match their own output.
        rewritten = rewritten.Replace(
            "${workspaceFolder}/Scripts",
            "${workspaceFolder}/CustomerScripts/Scripts",
            System.StringComparison.Ordinal);
        rewritten = rewritten.Replace(
            "${workspaceFolder}/Binaries",
            "${workspaceFolder}/CustomerScripts/Binaries",
            System.StringComparison.Ordinal);
        rewritten = rewritten.Replace(
            "${workspaceFolder}/src",
            "${workspaceFolder}/CustomerScripts/src",
            System.StringComparison.Ordinal);

        // Quoted relative paths are prefixed, for example "Scripts/a.csx" becomes
        // "CustomerScripts/Scripts/a.csx"; the lookbehind skips a quote that already follows
        // CustomerScripts/.
        rewritten = VsCodeQuotedScriptsPathRegex.Replace(rewritten, "\"CustomerScripts/Scripts/");
        rewritten = VsCodeQuotedSrcPathRegex.Replace(rewritten, "\"CustomerScripts/src/");

        return rewritten;
    }

    public static string RewriteVsCodeSettings(string settingsJson)
    {
        // Settings get no path rewrite here and are passed to the shared workbench settings
        // helper.
        return WorkbenchVsCodeSettings.ApplyRequiredSettings(settingsJson);
    }

    private static readonly Regex VsCodeQuotedScriptsPathRegex = new(
        "(?<!CustomerScripts/)\"Scripts/",
        RegexOptions.CultureInvariant);

    private static readonly Regex VsCodeQuotedSrcPathRegex = new(
        "(?<!CustomerScripts/)\"src/",
        RegexOptions.CultureInvariant);

    private static byte[] GetCheckoutFileBytes(ScriptCheckoutFile file)
    {
        // ContentBytes wins over Content, and when both are null an empty file is written.
        return file.ContentBytes ?? file.Content ?? System.Array.Empty<byte>();
    }

    private static bool TryWriteCheckoutFile(
        string checkoutRoot,
        string relativePath,
        byte[] content,
        out string errorMessage)
    {
        errorMessage = string.Empty;
        // Leading separators are stripped, so "/Scripts/a.cs" is written under the root rather
        // than rejected.
        var trimmedRelativePath = relativePath.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        // A path that is still rooted after trimming, such as a drive path on Windows, is
        // rejected.
        if (Path.IsPathRooted(trimmedRelativePath))
        {
            errorMessage = $"G3 script export failed: invalid relative path '{relativePath}'.";
            return false;
        }

        var rootFullPath = Path.GetFullPath(checkoutRoot);
        // The trailing separator stops a sibling folder such as "root2" from passing the prefix
        // check for "root".
        var rootPrefix = rootFullPath.EndsWith(Path.DirectorySeparatorChar.ToString(), System.StringComparison.Ordinal)
            ? rootFullPath
            : rootFullPath + Path.DirectorySeparatorChar;

        // GetFullPath resolves "..", so "../x.cs" ends up outside the root and fails the check
        // below.
        var outputPath = Path.GetFullPath(Path.Join(rootFullPath, trimmedRelativePath));
        if (!outputPath.StartsWith(rootPrefix, System.StringComparison.Ordinal)
            && !string.Equals(outputPath, rootFullPath, System.StringComparison.Ordinal))
        {
            errorMessage = $"G3 script export failed: invalid relative path '{relativePath}'.";
            return false;
        }

        var directory = Path.GetDirectoryName(outputPath);
        if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            Directory.CreateDirectory(directory);

        // An existing file at this path is overwritten.
        System.IO.File.WriteAllBytes(outputPath, content);
        return true;
    }

    private static bool TryCountIndexedScripts(ScriptCheckoutFiles checkoutFiles, out int count)
    {
        count = 0;
        // The index counts only at the top level; a copy inside a subfolder does not match this
        // relative path.
        var indexFile = checkoutFiles.Files.FirstOrDefault(f =>
            string.Equals(f.RelativePath, "scripts.index.json", System.StringComparison.OrdinalIgnoreCase));
        // Only Content is read here, so an index supplied only as ContentBytes, or an empty one,
        // falls back to counting files.
        if (indexFile?.Content is not { Length: > 0 })
            return false;

        var index = ScriptCheckoutIndex.Read(indexFile.Content);
        count = index.Scripts.Count;
        return true;
    }

    private static int CountScriptSourceFiles(ScriptCheckoutFiles checkoutFiles)
    {
        // The exclusions use EndsWith, so a name such as "MyGlobalUsings.cs" is also left out of
        // the count.
        return checkoutFiles.Files.Count(file =>
            file.RelativePath.EndsWith(".cs", System.StringComparison.OrdinalIgnoreCase)
            && !file.RelativePath.EndsWith("GlobalUsings.cs", System.StringComparison.OrdinalIgnoreCase)
            && !file.RelativePath.EndsWith("ExternalScriptBase.cs", System.StringComparison.OrdinalIgnoreCase));
    }

    private static void ClearDirectoryContents(string directoryPath)
    {
        // Only top-level files are deleted here; nested files go with their folders below.
        foreach (var file in Directory.GetFiles(directoryPath))
            System.IO.File.Delete(file);

        foreach (var childDirectory in Directory.GetDirectories(directoryPath))
        {
            // Templates is matched case-insensitively and only as a direct child, so it survives
            // with all its contents.
            if (string.Equals(Path.GetFileName(childDirectory), "Templates", System.StringComparison.OrdinalIgnoreCase))
                continue;

            Directory.Delete(childDirectory, recursive: true);
        }
    }
}
