/*
 * Turns git status --porcelain output into ExportChangeItem entries with a file name, a
 * forward-slash path and a change kind. Parse splits the output into lines and reads the two
 * status columns. ExtractPath then takes the path, keeping a rename's destination and undoing
 * C-style quoting. MapStatus picks New, Deleted or Changed.
 */
using NormeRex.G3.Trolley.Services.Export;

namespace NormeRex.G3.Trolley.Services.Git;

public static class GitStatusPorcelainParser
{
    public static IReadOnlyList<ExportChangeItem> Parse(string? porcelainOutput)
    {
        if (string.IsNullOrWhiteSpace(porcelainOutput))
        {
            return Array.Empty<ExportChangeItem>();
        }

        var items = new List<ExportChangeItem>();
        // Splitting on both characters with empty entries removed handles LF and CRLF output
        // alike.
        var lines = porcelainOutput.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries);
        foreach (var rawLine in lines)
        {
            var line = rawLine.TrimEnd();
            // A usable line needs two status characters, a space and at least one path character.
            if (line.Length < 4)
            {
                continue;
            }

            var indexStatus = line[0];
            var workTreeStatus = line[1];
            // The path starts after the two status columns and the separating space.
            var pathPart = line[3..];
            var displayPath = ExtractPath(pathPart);
            if (string.IsNullOrWhiteSpace(displayPath))
            {
                continue;
            }

            var changeKind = MapStatus(indexStatus, workTreeStatus);
            var fileName = Path.GetFileName(displayPath.Replace('/', Path.DirectorySeparatorChar));
            items.Add(new ExportChangeItem(fileName, displayPath.Replace('\\', '/'), changeKind));
        }

        return items;
    }

    /// <summary>
    /// The order of checks decides mixed codes. "??" and any A give New, so "AD" is New, while "MD"
    /// is Deleted. Every other code, R, C and U included, falls through to Changed.
    /// </summary>
    private static ExportFileChangeKind MapStatus(char indexStatus, char workTreeStatus)
    {
        if (indexStatus == '?' && workTreeStatus == '?')
        {
            return ExportFileChangeKind.New;
        }

        if (indexStatus == 'A' || workTreeStatus == 'A')
        {
            return ExportFileChangeKind.New;
        }

        if (indexStatus == 'D' || workTreeStatus == 'D')
        {
            return ExportFileChangeKind.Deleted;
        }

        if (indexStatus is 'M' or 'R' or 'C' || workTreeStatus is 'M' or 'R' or 'C')
        {
            return ExportFileChangeKind.Changed;
        }

        return ExportFileChangeKind.Changed;
    }

    private static string ExtractPath(string pathPart)
    {
        var renameIndex = pathPart.IndexOf(" -> ", StringComparison.Ordinal);
        if (renameIndex >= 0)
        {
            // Keeps the destination of a rename or copy: "old.cs -> new.cs" gives "new.cs". The 4
            // is the length of " -> ".
            pathPart = pathPart[(renameIndex + 4)..];
        }

        return Unquote(pathPart.Trim());
    }

    /// <summary>
    /// Git quotes a path with spaces or non-ASCII characters in C style ("a b.cs", "\303\244.cs");
    /// the quotes and escapes are undone so the path matches the file on disk.
    /// </summary>
    private static string Unquote(string path)
    {
        // Only a path wrapped in double quotes is decoded; any other path comes back as is.
        if (path.Length < 2 || path[0] != '"' || path[^1] != '"')
        {
            return path;
        }

        var bytes = new List<byte>();
        for (var i = 1; i < path.Length - 1; i++)
        {
            // Plain characters are re-encoded as UTF-8 bytes so they can sit beside octal-escaped
            // bytes. A backslash just before the closing quote is kept literally.
            if (path[i] != '\\' || i + 1 >= path.Length - 1)
            {
                bytes.AddRange(System.Text.Encoding.UTF8.GetBytes(path[i].ToString()));
                continue;
            }

            var next = path[++i];
            // Three octal digits become one byte; for example "\101" becomes 65, which is 'A'. The
            // bound check keeps all three digits inside the quotes.
            if (next is >= '0' and <= '7' && i + 2 < path.Length - 1)
            {
                bytes.Add(Convert.ToByte(path.Substring(i, 3), 8));
                i += 2;
                continue;
            }

            // \t, \n and \r map to control characters, while any other escaped character, such as
            // \" or \\, stands for itself.
            bytes.Add((byte)(next switch { 't' => '\t', 'n' => '\n', 'r' => '\r', _ => next }));
        }

        // Decoding once at the end lets multi-byte UTF-8 sequences split across several octal
        // escapes join back into single characters.
        return System.Text.Encoding.UTF8.GetString(bytes.ToArray());
    }
}
