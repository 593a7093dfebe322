using System.IO;

namespace NormeRex.G3.Trolley.Settings;

/// <summary>
/// Workbench path handling helpers.
/// </summary>
internal static class WorkbenchLocationPath
{
    /// <summary>
    /// Normalize a workbench path. Only surrounding whitespace and trailing directory
    /// separators are removed; the case of the path is kept.
    /// </summary>
    /// <param name="path">The path to normalize.</param>
    /// <returns>The normalized path, or an empty string when none is given.</returns>
    public static string Normalize(string? path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            return string.Empty;
        }

        // For example, " C:\Work\Bench\ " becomes "C:\Work\Bench". A root such as "C:\" loses its
        // separator and becomes "C:".
        return path.Trim().TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
    }

    /// <summary>
    /// Compare two workbench paths case insensitively after normalizing them.
    /// </summary>
    /// <param name="left">The first path.</param>
    /// <param name="right">The second path.</param>
    /// <returns>True, when the paths are equal when normalized.</returns>
    public static bool Equals(string? left, string? right)
    {
        // Paths that differ only in case or in trailing separators count as equal, matching the
        // case insensitive keys of WorkbenchLocations.
        return string.Equals(Normalize(left), Normalize(right), StringComparison.OrdinalIgnoreCase);
    }
}
