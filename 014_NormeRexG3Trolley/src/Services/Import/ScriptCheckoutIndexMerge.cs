/*
 * Combines an on-disk checkout index with the changes from a submission. ReadSubmittedIndex finds
 * the submitted index among the submitted files. Merge starts from the on-disk entries, removes
 * every entry whose path the submitted index lists, and appends the entries from updatedFromCore.
 * The scripts and documentation sections are handled separately. WriteToFile saves the result as
 * UTF-8 JSON.
 */
using System.IO;
using System.Linq;
using System.Text;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;

namespace NormeRex.G3.Trolley.Services.Import;

public static class ScriptCheckoutIndexMerge
{
    public static ScriptCheckoutIndex ReadSubmittedIndex(IReadOnlyList<ScriptCheckoutFile> filteredCheckoutFiles)
    {
        var indexFile = filteredCheckoutFiles.FirstOrDefault(file =>
            string.Equals(file.RelativePath, "scripts.index.json", StringComparison.OrdinalIgnoreCase));

        byte[]? content = indexFile?.Content;
        // A missing or zero-length index file gives a new, empty index.
        return content is { Length: > 0 } ? ScriptCheckoutIndex.Read(indexFile!.Content) : new ScriptCheckoutIndex();
    }

    public static ScriptCheckoutIndex Merge(
        ScriptCheckoutIndex onDisk,
        ScriptCheckoutIndex submitted,
        ScriptCheckoutIndex updatedFromCore)
    {
        var result = new ScriptCheckoutIndex
        {
            Version = onDisk.Version
        };

        // Copying into new lists means that the removals below leave onDisk's own lists unchanged.
        result.Scripts = (onDisk.Scripts ?? []).ToList();
        result.Documentation = (onDisk.Documentation ?? []).ToList();

        MergeSection(result.Scripts, submitted.Scripts, updatedFromCore.Scripts);
        MergeSection(result.Documentation, submitted.Documentation, updatedFromCore.Documentation);

        return result;
    }

    public static void WriteToFile(ScriptCheckoutIndex mergedIndex, string indexPath)
    {
        File.WriteAllBytes(indexPath, Encoding.UTF8.GetBytes(mergedIndex.ToJson()));
    }

    private static void MergeSection(
        List<ScriptCheckoutIndexEntry> target,
        IList<ScriptCheckoutIndexEntry> submitted,
        IList<ScriptCheckoutIndexEntry> updated)
    {
        // Paths are normalized and then compared ignoring case. Entries whose normalized path is
        // null or empty are ignored.
        var submittedPaths = (submitted ?? [])
            .Select(entry => Normalize(entry.RelativePath))
            .Where(path => !string.IsNullOrEmpty(path))
            .ToHashSet(StringComparer.OrdinalIgnoreCase);

        // Example: disk has a.cs and b.cs, submitted lists a.cs, and updated has a.cs with a new
        // hash. The result is b.cs followed by the new a.cs. A submitted path with no entry in
        // updated is simply removed.
        target.RemoveAll(entry => submittedPaths.Contains(Normalize(entry.RelativePath)));

        foreach (var entry in updated ?? [])
        {
            // Each updated entry is copied into a new entry with four fields. Entries are not
            // checked for duplicates against the ones that remain.
            target.Add(new ScriptCheckoutIndexEntry
            {
                Identifier = entry.Identifier,
                RelativePath = entry.RelativePath,
                HashCode = entry.HashCode,
                Extension = entry.Extension
            });
        }
    }

    private static string Normalize(string relativePath) =>
        CheckoutDocumentationPath.Normalize(relativePath);
}
