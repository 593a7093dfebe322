/*
 * Decides whether a repository-relative path is ignored. It combines the non-comment lines of
 * .git/info/exclude with the built-in list from CustomerScriptRepositoryGeneratedFileExclude.
 * IsExcluded merges both lists and normalizes the path to forward slashes without a leading slash.
 * It then tries each pattern through MatchesPattern. Patterns are compared as literal text,
 * ignoring case; characters such as * or ! get no special meaning.
 */
namespace NormeRex.G3.Trolley.Services.Git;

/// <summary>
/// 判断脚本根相对路径是否被 .git/info/exclude 或内置忽略规则匹配。
/// </summary>
public static class GitInfoExcludePathMatcher
{
    public static bool IsExcluded(string repositoryRoot, string relativePath)
    {
        if (string.IsNullOrWhiteSpace(relativePath))
        {
            return false;
        }

        // The exclude file is read again on every call. A built-in pattern is skipped when the
        // file already has it in any letter case.
        var patterns = new List<string>(ReadPatterns(repositoryRoot));
        foreach (var pattern in CustomerScriptRepositoryGeneratedFileExclude.PatternList)
        {
            if (!patterns.Contains(pattern, StringComparer.OrdinalIgnoreCase))
            {
                patterns.Add(pattern);
            }
        }

        // Only reached as zero when the file is missing or has no patterns and the built-in list
        // is empty.
        if (patterns.Count == 0)
        {
            return false;
        }

        var normalizedPath = NormalizeRelativePath(relativePath);
        return patterns.Any(pattern => MatchesPattern(pattern, normalizedPath));
    }

    /// <summary>
    /// For example, "\src\a.cs " becomes "/src/a.cs", then "src/a.cs".
    /// </summary>
    private static string NormalizeRelativePath(string relativePath) =>
        relativePath.Replace('\\', '/').Trim().TrimStart('/');

    private static IReadOnlyList<string> ReadPatterns(string repositoryRoot)
    {
        var excludePath = Path.Combine(repositoryRoot, ".git", "info", "exclude");
        if (!File.Exists(excludePath))
        {
            return [];
        }

        var list = new List<string>();
        foreach (var line in File.ReadAllLines(excludePath))
        {
            var normalized = line.Trim();
            // Lines are trimmed first, so indented comments and whitespace-only lines are skipped
            // as well.
            if (!string.IsNullOrEmpty(normalized) && !normalized.StartsWith('#'))
            {
                list.Add(normalized);
            }
        }

        return list;
    }

    /// <summary>
    /// Chooses a rule by pattern shape, as the examples on the branches below show.
    /// </summary>
    private static bool MatchesPattern(string pattern, string relativePath)
    {
        // A trailing slash marks a directory pattern, such as "bin/" or "/bin/".
        if (pattern.EndsWith('/'))
        {
            return MatchesDirectoryPattern(pattern, relativePath);
        }

        // A leading slash anchors the pattern at the root. "/build" matches "build" and
        // "build/x.cs" but not "src/build".
        if (pattern.StartsWith('/'))
        {
            var rooted = pattern.TrimStart('/');
            return string.Equals(relativePath, rooted, StringComparison.OrdinalIgnoreCase)
                || relativePath.StartsWith(rooted + "/", StringComparison.OrdinalIgnoreCase);
        }

        // A pattern with an inner slash matches the whole path, a prefix or a suffix. So
        // "gen/x.cs" matches "gen/x.cs", "gen/x.cs/y" and "src/gen/x.cs".
        if (pattern.Contains('/'))
        {
            return string.Equals(relativePath, pattern, StringComparison.OrdinalIgnoreCase)
                || relativePath.StartsWith(pattern + "/", StringComparison.OrdinalIgnoreCase)
                || relativePath.EndsWith("/" + pattern, StringComparison.OrdinalIgnoreCase);
        }

        // A plain name is compared only with the last path segment. "obj" matches "src/obj" but
        // not "obj/a.cs".
        var fileName = Path.GetFileName(relativePath);
        return string.Equals(fileName, pattern, StringComparison.OrdinalIgnoreCase);
    }

    private static bool MatchesDirectoryPattern(string pattern, string relativePath)
    {
        var directoryName = pattern.TrimEnd('/').TrimStart('/');
        var segments = relativePath.Split('/', StringSplitOptions.RemoveEmptyEntries);

        // An anchored directory pattern checks only the first segment. "/bin/" matches "bin/a.cs"
        // but not "src/bin/a.cs".
        if (pattern.StartsWith('/'))
        {
            return segments.Length > 0 && string.Equals(segments[0], directoryName, StringComparison.OrdinalIgnoreCase);
        }

        // Every segment is checked, the file name included. So "bin/" also matches "src/bin" when
        // bin is a file.
        return segments.Any(segment => string.Equals(segment, directoryName, StringComparison.OrdinalIgnoreCase));
    }
}
