namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Removes duplicate scripts keyed by <see cref="G2Script.Type"/> and <see cref="G2Script.Name"/>,
/// keeping the row with the latest <see cref="G2Script.Datst"/>.
/// </summary>
public static class G2ScriptDeduplicator
{
    /// <summary>
    /// Keys are trimmed and case-sensitive. Output order follows the dictionary's order and is not
    /// guaranteed to match the input.
    /// </summary>
    public static IReadOnlyList<G2Script> DeduplicateByTypeAndName(IEnumerable<G2Script> scripts)
    {
        var latestByKey = new Dictionary<(string Type, string Name), G2Script>();

        foreach (var script in scripts)
        {
            var key = (script.Type.Trim(), script.Name.Trim());
            // When DATST values tie or are equal, the earlier row stays.
            if (!latestByKey.TryGetValue(key, out var existing)
                || IsDatstNewer(script.Datst, existing.Datst))
            {
                latestByKey[key] = script;
            }
        }

        return latestByKey.Values.ToList();
    }

    /// <summary>
    /// True when <paramref name="candidateDatst"/> should win over the currently selected row.
    /// </summary>
    public static bool IsDatstNewer(string? candidateDatst, string? existingDatst)
    {
        var candidate = (candidateDatst ?? string.Empty).Trim();
        var existing = (existingDatst ?? string.Empty).Trim();

        if (candidate.Length == 0)
        {
            return false;
        }

        if (existing.Length == 0)
        {
            return true;
        }

        // An ordinal string comparison only orders dates correctly if DATST uses a fixed-width,
        // most-significant-first format. A blank candidate never wins, and any non-blank one beats
        // a blank existing value.
        return string.Compare(candidate, existing, StringComparison.Ordinal) > 0;
    }
}
