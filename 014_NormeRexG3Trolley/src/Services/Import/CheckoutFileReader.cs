/*
 * Loads the CustomerScripts checkout under a workbench root into memory as relative-path and byte
 * pairs for the import preview. Read fails early with a message when the folder or
 * scripts.index.json is missing. Otherwise it puts the index first, followed by the .cs and
 * documentation files found under src. An I/O exception or a path that resolves outside the
 * checkout root turns the whole result into a failure with no files.
 */
using System.IO;
using System.Linq;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Import;

/// <summary>
/// Reads local CustomerScripts under the fixed Workbench checkout path.
/// Wire paths are relative to the CustomerScripts folder (for example
/// <c>scripts.index.json</c>, <c>src/…/Script.cs</c>, <c>src/…/doc.md</c>).
/// </summary>
public sealed class CheckoutFileReader : ICheckoutFileReader
{
    /// <summary>
    /// Directory names excluded when importing the full CustomerScripts
    /// checkout folder ( <c>Binaries</c>, <c>obj</c>, <c>.vscode</c>, <c>Scripts</c> ).
    /// </summary>
    private static readonly string[] ExcludedDirectoryNames =
    [
        "Binaries",
        "obj",
        ".vscode",
        "Scripts",
    ];

    /// <inheritdoc />
    public CheckoutFileReadResult Read(string workbenchRoot)
    {
        var checkoutRoot = WorkbenchLayout.CustomerScriptsPath(workbenchRoot);
        if (!Directory.Exists(checkoutRoot))
        {
            return new CheckoutFileReadResult(
                false,
                [],
                $"CustomerScripts folder was not found at '{checkoutRoot}'.");
        }

        var indexPath = Path.Combine(checkoutRoot, "scripts.index.json");
        if (!File.Exists(indexPath))
        {
            return new CheckoutFileReadResult(
                false,
                [],
                "Script checkout index 'scripts.index.json' was not found. Run export first.");
        }

        var files = new List<ScriptCheckoutFile>();
        try
        {
            // The index goes in under the exact name that CheckoutDiffImportPreview looks up with
            // an ordinal comparison.
            files.Add(new ScriptCheckoutFile
            {
                RelativePath = "scripts.index.json",
                Content = File.ReadAllBytes(indexPath),
            });

            var srcRoot = Path.Combine(checkoutRoot, "src");
            // A missing src folder is not an error, and the result then holds only the index.
            if (Directory.Exists(srcRoot))
            {
                // .cs files are kept at any depth, while documentation must pass the four-segment
                // rule; all other files are dropped without notice. Relative paths keep the
                // platform's separators, which the preview normalizes later.
                foreach (var file in Directory.EnumerateFiles(srcRoot, "*", SearchOption.AllDirectories))
                {
                    if (IsUnderExcludedDirectory(checkoutRoot, file))
                    {
                        continue;
                    }

                    if (!TryGetRelativePath(checkoutRoot, file, out var relativePath, out var pathError))
                    {
                        // One bad path aborts the whole read and discards the files already
                        // collected.
                        return new CheckoutFileReadResult(false, [], pathError);
                    }

                    if (relativePath.EndsWith(".cs", StringComparison.OrdinalIgnoreCase))
                    {
                        files.Add(new ScriptCheckoutFile
                        {
                            RelativePath = relativePath,
                            Content = File.ReadAllBytes(file),
                        });
                    }
                    else if (CheckoutDocumentationPath.IsDocumentationPath(relativePath))
                    {
                        // Documentation bytes go in ContentBytes and script bytes in Content,
                        // which is where the preview's hash helpers look for each.
                        files.Add(new ScriptCheckoutFile
                        {
                            RelativePath = relativePath,
                            ContentBytes = File.ReadAllBytes(file),
                        });
                    }
                }
            }

            return new CheckoutFileReadResult(true, files, null);
        }
        catch (Exception ex)
        {
            return new CheckoutFileReadResult(
                false,
                [],
                $"Could not read CustomerScripts for import: {ex.Message}");
        }
    }

    private static bool IsUnderExcludedDirectory(string checkoutRoot, string fullPath)
    {
        // Each segment of the path relative to the checkout root is matched ignoring case,
        // including the file name itself. So both "src/A/obj/x.cs" and a file literally named
        // "Scripts" are skipped.
        var relative = Path.GetRelativePath(checkoutRoot, fullPath);
        var segments = relative.Split([Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar],
            StringSplitOptions.RemoveEmptyEntries);
        return segments.Any(segment => ExcludedDirectoryNames.Any(excluded =>
            string.Equals(segment, excluded, StringComparison.OrdinalIgnoreCase)));
    }

    private static bool TryGetRelativePath(
        string checkoutRoot,
        string fullPath,
        out string relativePath,
        out string errorMessage)
    {
        errorMessage = string.Empty;
        relativePath = string.Empty;

        // Full paths resolve "..", and the root gets a trailing separator before the prefix test.
        // Without the separator, "C:\WB\CustomerScripts2\x.cs" would pass as being inside
        // "C:\WB\CustomerScripts".
        var rootFull = Path.GetFullPath(checkoutRoot);
        var rootWithSep = rootFull.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)
            ? rootFull
            : rootFull + Path.DirectorySeparatorChar;
        var fileFull = Path.GetFullPath(fullPath);

        if (!fileFull.StartsWith(rootWithSep, StringComparison.Ordinal))
        {
            errorMessage = $"Import failed: path escapes CustomerScripts root '{fullPath}'.";
            return false;
        }

        relativePath = Path.GetRelativePath(rootFull, fileFull);
        return true;
    }
}
