/*
 * Makes sure .vscode/extensions.json in the workbench recommends the Pascal extension, creating
 * the file when missing and otherwise editing its text directly. Ensure reads the file, lets
 * ApplyPascalRecommendation compute the new text, and writes only when that text differs. The
 * helpers either splice the id into an existing recommendations array or add the property before
 * the last closing brace.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Ensures the workbench's .vscode/extensions.json recommends alefragnani.pascal.
/// </summary>
public static class WorkbenchVsCodeExtensions
{
    public const string PascalExtensionId = "alefragnani.pascal";

    private static readonly Encoding Utf8NoBom = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false);

    /// <summary>
    /// Group 1 holds the property name through the colon and group 2 holds the array body. The body
    /// stops at the first ].
    /// </summary>
    private static readonly Regex RecommendationsArray = new(
        @"(""recommendations""\s*:\s*)\[([^\]]*)\]",
        RegexOptions.CultureInvariant);

    private static readonly string QuotedExtensionId = $"\"{PascalExtensionId}\"";

    private static readonly string DefaultDocument =
        "{\n  \"recommendations\": [\n    " + QuotedExtensionId + "\n  ]\n}\n";

    public static WorkspaceOperationResult Ensure(string workbenchRoot)
    {
        try
        {
            var directory = Path.Combine(workbenchRoot, ".vscode");
            Directory.CreateDirectory(directory);
            var path = Path.Combine(directory, "extensions.json");
            var existing = File.Exists(path) ? File.ReadAllText(path) : null;
            var updated = ApplyPascalRecommendation(existing);
            // Identical content is not rewritten, so the file stays untouched when the id is
            // already present.
            if (!string.Equals(existing, updated, StringComparison.Ordinal))
            {
                File.WriteAllText(path, updated, Utf8NoBom);
            }
            return new WorkspaceOperationResult(true, [$"Wrote .vscode/extensions.json."]);
        }
        catch (Exception exception)
        {
            return new WorkspaceOperationResult(false,
                [$"Could not write .vscode/extensions.json: {exception.Message}"]);
        }
    }

    /// <summary>
    /// Adds alefragnani.pascal to extensions.json's recommendations array, keeping every existing
    /// entry. The file is not re-serialized — comments and hand-written formatting stay intact.
    /// </summary>
    public static string ApplyPascalRecommendation(string? extensionsJson)
    {
        // Null means the file did not exist; blank content is replaced outright.
        if (string.IsNullOrWhiteSpace(extensionsJson))
        {
            return DefaultDocument;
        }

        var array = RecommendationsArray.Match(extensionsJson);
        if (!array.Success)
        {
            return InsertRecommendationsProperty(extensionsJson);
        }

        var body = array.Groups[2].Value;
        // This is an ordinal text search for the quoted id, so different casing inside the quotes
        // counts as absent.
        if (body.Contains(QuotedExtensionId, StringComparison.Ordinal))
        {
            return extensionsJson;
        }

        var newBody = InsertExtensionId(body);
        // Only the text between the brackets is replaced; everything before and after the array is
        // copied verbatim.
        var updated = extensionsJson[..array.Groups[2].Index] + newBody
            + extensionsJson[(array.Groups[2].Index + array.Groups[2].Length)..];
        return updated.EndsWith('\n') ? updated : updated + "\n";
    }

    /// <summary>Appends the id after the last existing entry, keeping that entry's own indentation.</summary>
    private static string InsertExtensionId(string arrayBody)
    {
        if (string.IsNullOrWhiteSpace(arrayBody))
        {
            return $"\n    {QuotedExtensionId}\n  ";
        }

        // The last double quote is taken as the closing quote of the last entry.
        int lastEntry = arrayBody.LastIndexOf('"');
        if (lastEntry < 0)
        {
            return arrayBody + $"\n    {QuotedExtensionId}\n  ";
        }

        var indent = IndentOfLineContaining(arrayBody, lastEntry);
        var afterEntry = arrayBody[(lastEntry + 1)..];
        var commaIndex = afterEntry.IndexOf(',');
        // If only whitespace separates the last entry from a following comma, that comma is
        // reused. The id goes after it on a new line with the entry's indent.
        if (commaIndex >= 0 && afterEntry[..commaIndex].Trim().Length == 0)
        {
            return arrayBody[..(lastEntry + 1 + commaIndex + 1)]
                + $"\n{indent}{QuotedExtensionId}" + afterEntry[(commaIndex + 1)..];
        }

        // Without a trailing comma, the last entry "a" on its own line gains a comma, followed by
        // a new line holding the id at the same indent.
        return arrayBody[..(lastEntry + 1)]
            + $",\n{indent}{QuotedExtensionId}" + afterEntry;
    }

    private static string IndentOfLineContaining(string text, int index)
    {
        // Only spaces count as indent. A line without any, such as a one-line array, falls back to
        // four spaces.
        var lineStart = text.LastIndexOf('\n', index);
        var indentStart = lineStart < 0 ? 0 : lineStart + 1;
        var indentEnd = indentStart;
        while (indentEnd < text.Length && text[indentEnd] == ' ')
        {
            indentEnd++;
        }
        return indentEnd > indentStart ? text[indentStart..indentEnd] : "    ";
    }

    private static string InsertRecommendationsProperty(string json)
    {
        // The last } is treated as the end of the root object. Text without one is replaced by the
        // default document.
        int lastBrace = json.LastIndexOf('}');
        if (lastBrace < 0)
        {
            return DefaultDocument;
        }

        var before = json[..lastBrace].TrimEnd();
        // A comma is added only when the preceding character is neither the opening brace nor a
        // comma. So {"a": 1} gains one and {} does not.
        var separator = before.Length > 0 && before[^1] != '{' && before[^1] != ',' ? "," : "";
        string inserted = separator + "\n  \"recommendations\": [\n    " + QuotedExtensionId + "\n  ]\n";

        var updated = before + inserted + json[lastBrace..];
        return updated.EndsWith('\n') ? updated : updated + "\n";
    }
}
