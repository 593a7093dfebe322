/*
 * Rebuilds the workbench G2 script area from a fresh list of scripts. The folder is emptied first;
 * then scripts are filtered, deduplicated and written as .pas files under src, with one subfolder
 * per script type. Filtering drops names starting with NoName (case-sensitive) and, when
 * skipEmptyScripts is set, scripts that G2EmptyScript reports as empty. Deduplication keeps the
 * row with the greatest DATST for each trimmed type and name. Any exception, including one while
 * clearing, ends the export with a failed result and can leave the area partly cleared or partly
 * written.
 */
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Writes customer G2 scripts into the workbench custom-script folder, grouped by type.
/// </summary>
public sealed class G2ScriptExporter : IG2ScriptExporter
{
    public WorkspaceOperationResult Export(string workbenchRoot, IReadOnlyList<G2Script> scripts, bool skipEmptyScripts = true)
    {
        var messages = new List<string>();
        var scriptsRoot = WorkbenchLayout.CustomerScriptsG2Path(workbenchRoot);

        try
        {
            if (!Directory.Exists(scriptsRoot))
            {
                Directory.CreateDirectory(scriptsRoot);
            }

            // Clearing happens before any filtering, so even an export of zero scripts removes the
            // previous output.
            ClearDirectoryContents(scriptsRoot);
            messages.Add("Cleared existing G2 script work area.");

            var exportSource = scripts;

            if (scripts.Count > 0)
            {
                var afterNoNameFilter = new List<G2Script>();
                var skippedNoName = 0;

                foreach (var script in scripts)
                {
                    if (script.Name.StartsWith("NoName", StringComparison.Ordinal))
                    {
                        skippedNoName++;
                    }
                    else
                    {
                        afterNoNameFilter.Add(script);
                    }
                }

                if (skippedNoName > 0)
                {
                    messages.Add($"Skipped {skippedNoName} G2 script(s) whose name starts with NoName.");
                }

                exportSource = afterNoNameFilter;
            }

            if (skipEmptyScripts && exportSource.Count > 0)
            {
                var afterEmptyFilter = new List<G2Script>();
                var skippedEmpty = 0;

                foreach (var script in exportSource)
                {
                    if (G2EmptyScript.IsEmpty(script.ScriptBytes))
                    {
                        skippedEmpty++;
                    }
                    else
                    {
                        afterEmptyFilter.Add(script);
                    }
                }

                if (skippedEmpty > 0)
                {
                    messages.Add($"Skipped {skippedEmpty} empty G2 script(s).");
                }

                exportSource = afterEmptyFilter;
            }

            if (exportSource.Count == 0)
            {
                // An empty .gitkeep marks the otherwise empty area. The message separates a
                // database with no scripts from one whose scripts were all filtered out.
                var gitkeepPath = Path.Combine(scriptsRoot, ".gitkeep");
                File.WriteAllText(gitkeepPath, string.Empty);
                messages.Add(scripts.Count == 0
                    ? "No G2 scripts found in the database."
                    : "No G2 scripts left to export after filtering.");

                return new WorkspaceOperationResult(true, messages);
            }

            var srcRoot = WorkbenchLayout.CustomerScriptsG2ScrPath(workbenchRoot);
            Directory.CreateDirectory(srcRoot);

            var deduplicated = G2ScriptDeduplicator.DeduplicateByTypeAndName(exportSource);
            // For example, three rows of type 2 named Calc with DATST 001, 002 and empty keep the
            // 002 row and report 2 skipped.
            if (deduplicated.Count < exportSource.Count)
            {
                messages.Add($"Skipped {exportSource.Count - deduplicated.Count} older duplicate G2 script(s) with the same type and name.");
            }

            var written = 0;
            foreach (var script in deduplicated)
            {
                // Each script is written to src/<type folder>/<name>.pas under the script area;
                // for example, TYP 2 named Calc becomes src/Baustein/Calc.pas. Names that sanitize
                // to the same file overwrite one another.
                var folderName = G2ScriptPathSanitizer.SanitizeFileName(G2ScriptTypeMapper.ToFolderName(script.Type));
                var fileName = G2ScriptPathSanitizer.SanitizeFileName(script.Name) + ".pas";
                var relativePath = Path.Combine("src", folderName, fileName);
                var outputPath = Path.Combine(scriptsRoot, relativePath);

                var outputDir = Path.GetDirectoryName(outputPath);
                if (!string.IsNullOrEmpty(outputDir))
                {
                    Directory.CreateDirectory(outputDir);
                }

                File.WriteAllBytes(outputPath, script.ScriptBytes);
                written++;
            }

            messages.Add($"Exported {written} G2 script(s) to CustomerScripts-g2.");
            return new WorkspaceOperationResult(true, messages);
        }
        catch (Exception ex)
        {
            messages.Add($"G2 script export failed: {ex.Message}");
            return new WorkspaceOperationResult(false, messages);
        }
    }

    /// <summary>
    /// Deletes the top-level files, then each subfolder recursively; the folder itself stays.
    /// </summary>
    private static void ClearDirectoryContents(string directoryPath)
    {
        foreach (var file in Directory.GetFiles(directoryPath))
        {
            File.Delete(file);
        }

        foreach (var directory in Directory.GetDirectories(directoryPath))
        {
            Directory.Delete(directory, recursive: true);
        }
    }
}
