/*
 * Recognizes documentation files placed beside scripts under src and derives related paths, all
 * from a form with forward slashes and no leading slash.
 */
using System.IO;
using ZENSANIA.NormeRex.Common.CommonTypes.Constants;

namespace NormeRex.G3.Trolley.Services.Import;

/// <summary>Identifies and normalizes sibling .md/.html docs under CustomerScripts/src.</summary>
internal static class CheckoutDocumentationPath
{
    public static bool IsDocumentationPath(string relativePath)
    {
        // Exactly four segments qualify, such as "src/Area/MyScript/readme.md". A doc at
        // "src/readme.md" or one nested deeper is rejected.
        var parts = Normalize(relativePath).Split('/');
        if (parts.Length != 4)
        {
            return false;
        }

        if (!string.Equals(parts[0], "src", StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        var extension = Path.GetExtension(parts[3]);
        return ScriptDocs.IsAllowedExtension(extension);
    }

    public static string GetScriptFolder(string relativePath)
    {
        var normalized = Normalize(relativePath);
        var lastSlash = normalized.LastIndexOf('/');
        return lastSlash >= 0 ? normalized[..lastSlash] : string.Empty;
    }

    public static string GetSiblingScriptPath(string documentationOrFolderPath)
    {
        var folder = GetScriptFolder(documentationOrFolderPath);
        if (string.IsNullOrEmpty(folder))
        {
            return string.Empty;
        }

        // For "src/A/B/doc.md" the folder is "src/A/B" and the result is "src/A/B/B.cs". A folder
        // with no slash, such as "src", gives "src/src.cs".
        var folderName = folder[(folder.LastIndexOf('/') + 1)..];
        return $"{folder}/{folderName}.cs";
    }

    /// <summary>
    /// A null path becomes empty. For example, "\src\x" becomes "src/x".
    /// </summary>
    internal static string Normalize(string relativePath) =>
        (relativePath ?? string.Empty).Replace('\\', '/').TrimStart('/');
}
