/*
 * Builds an import preview by comparing the files read from the CustomerScripts checkout against
 * the scripts.index.json entries carried in the same list. Build first walks the checkout files
 * and sends documentation paths and script .cs paths to their diff helpers. Those helpers emit New
 * or Changed items and skip any file whose hash matches the index. Build then walks the index's
 * script and documentation entries and emits Deleted items for paths not seen on disk. Two
 * case-insensitive sets of normalized paths link the passes, and a non-blank checkout path turns
 * on .git/info/exclude filtering in every pass.
 */
using System.IO;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using NormeRex.G3.Trolley.Services.Git;

namespace NormeRex.G3.Trolley.Services.Import;

/// <summary>
/// Compares local CustomerScripts under the CustomerScripts checkout folder
/// against the script and document index to classify script and documentation files as New,
/// Changed, Unchanged, or Deleted (checkout index only).
/// </summary>
public static class CheckoutDiffImportPreview
{
    /// <param name="checkoutFiles">Files read from the CustomerScripts checkout folder.</param>
    /// <param name="customerScriptsCheckoutPath">
    /// Absolute path to the checkout folder. When supplied, paths matched by
    /// .git/info/exclude are omitted from the preview.
    /// </param>
    public static IReadOnlyList<ImportPreviewItem> Build(
        IReadOnlyList<ScriptCheckoutFile> checkoutFiles,
        string? customerScriptsCheckoutPath = null)
    {
        // Without the index there is nothing to compare against, so the preview is empty instead
        // of listing every file as New.
        var indexFile = checkoutFiles.FirstOrDefault(f =>
            string.Equals(f.RelativePath, "scripts.index.json", StringComparison.Ordinal));
        if (indexFile is null)
        {
            return [];
        }

        var index = ScriptCheckoutIndex.Read(indexFile.Content);
        // Keys are normalized to forward slashes with no leading slash and compared ignoring case,
        // so "src\A\X.cs" on disk and "src/a/x.cs" in the index count as the same file.
        var checkoutPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var docCheckoutPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var items = new List<ImportPreviewItem>();

        foreach (var file in checkoutFiles)
        {
            // The index is an input to the comparison, not a file to preview.
            if (string.Equals(file.RelativePath, "scripts.index.json", StringComparison.Ordinal))
            {
                continue;
            }

            if (!ShouldInclude(customerScriptsCheckoutPath, file.RelativePath))
            {
                continue;
            }

            // Documentation is tested before the script filter, so doc files go only into the
            // documentation set and never reach IsScriptFile.
            if (CheckoutDocumentationPath.IsDocumentationPath(file.RelativePath))
            {
                docCheckoutPaths.Add(NormalizePath(file.RelativePath));
                AddDocumentationFileDiff(items, file, index);
                continue;
            }

            if (!IsScriptFile(file.RelativePath))
            {
                continue;
            }

            checkoutPaths.Add(NormalizePath(file.RelativePath));
            AddScriptFileDiff(items, file, index);
        }

        // Index scripts with no matching checkout file become Deleted. The same exclude and
        // script-name filters apply here, so GlobalUsings.cs or excluded paths are not reported as
        // deleted.
        foreach (var entry in index.Scripts)
        {
            var normalized = NormalizePath(entry.RelativePath);
            if (checkoutPaths.Contains(normalized))
            {
                continue;
            }

            if (!ShouldInclude(customerScriptsCheckoutPath, entry.RelativePath))
            {
                continue;
            }

            if (!IsScriptFile(entry.RelativePath))
            {
                continue;
            }

            // Recording the path here means a second index entry that normalizes to the same path
            // produces no duplicate Deleted item.
            checkoutPaths.Add(normalized);
            var name = Path.GetFileNameWithoutExtension(entry.RelativePath);
            items.Add(new ImportPreviewItem(name, entry.RelativePath, ImportFileChangeKind.Deleted, 0, 0));
        }

        // Documentation entries are handled the same way but without a file-type filter, and their
        // display name keeps the extension, unlike scripts.
        foreach (var entry in index.Documentation)
        {
            var normalized = NormalizePath(entry.RelativePath);
            if (docCheckoutPaths.Contains(normalized))
            {
                continue;
            }

            if (!ShouldInclude(customerScriptsCheckoutPath, entry.RelativePath))
            {
                continue;
            }

            docCheckoutPaths.Add(normalized);
            var name = Path.GetFileName(entry.RelativePath);
            items.Add(new ImportPreviewItem(name, entry.RelativePath, ImportFileChangeKind.Deleted, 0, 0));
        }

        return items;
    }

    private static void AddScriptFileDiff(
        List<ImportPreviewItem> items,
        ScriptCheckoutFile file,
        ScriptCheckoutIndex index)
    {
        // A script found in the index is Changed only when its content hash differs. An equal hash
        // means unchanged and adds no item, and scripts absent from the index fall through to New.
        var entry = index.FindByRelativePath(file.RelativePath);
        if (entry is not null)
        {
            // Null content is hashed as an empty byte array.
            var currentHash = ScriptCheckoutIndex.ComputeContentHash(file.Content ?? []);
            if (currentHash == entry.HashCode)
            {
                return;
            }

            var name = Path.GetFileNameWithoutExtension(file.RelativePath);
            items.Add(new ImportPreviewItem(name, file.RelativePath, ImportFileChangeKind.Changed, 0, 0));
            return;
        }

        var itemName = Path.GetFileNameWithoutExtension(file.RelativePath);
        items.Add(new ImportPreviewItem(itemName, file.RelativePath, ImportFileChangeKind.New, 0, 0));
    }

    private static void AddDocumentationFileDiff(
        List<ImportPreviewItem> items,
        ScriptCheckoutFile file,
        ScriptCheckoutIndex index)
    {
        // The reader stores documentation bytes in ContentBytes, so Content is only the fallback,
        // then empty. The extension goes into the hash, and the comparison ignores case.
        var bytes = file.ContentBytes ?? file.Content ?? [];
        var extension = Path.GetExtension(file.RelativePath);
        var entry = index.FindDocumentationByRelativePath(file.RelativePath);
        if (entry is not null)
        {
            var currentHash = ScriptCheckoutIndex.ComputeFileHash(bytes, extension);
            if (string.Equals(currentHash, entry.HashCode, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            var name = Path.GetFileName(file.RelativePath);
            items.Add(new ImportPreviewItem(name, file.RelativePath, ImportFileChangeKind.Changed, 0, 0));
            return;
        }

        var itemName = Path.GetFileName(file.RelativePath);
        items.Add(new ImportPreviewItem(itemName, file.RelativePath, ImportFileChangeKind.New, 0, 0));
    }

    private static bool IsScriptFile(string relativePath)
    {
        // The extension check ignores case, so "Foo.CS" counts. The two shared helper files are
        // excluded by name in whatever folder they sit.
        if (!relativePath.EndsWith(".cs", StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        var fileName = Path.GetFileName(relativePath);
        return !string.Equals(fileName, "GlobalUsings.cs", StringComparison.OrdinalIgnoreCase)
            && !string.Equals(fileName, "ExternalScriptBase.cs", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// A null or blank checkout path turns exclusion off, and every path is included.
    /// </summary>
    private static bool ShouldInclude(string? customerScriptsCheckoutPath, string relativePath) =>
        string.IsNullOrWhiteSpace(customerScriptsCheckoutPath)
        || !GitInfoExcludePathMatcher.IsExcluded(customerScriptsCheckoutPath, relativePath);

    private static string NormalizePath(string relativePath) =>
        CheckoutDocumentationPath.Normalize(relativePath);
}
