namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Removes duplicate templates keyed by name and language (first wins).
/// </summary>
public static class G2ExcelTemplateDeduplicator
{
    public static (IReadOnlyList<G2ExcelTemplate> Templates, int SkippedDuplicates) DeduplicateByNameAndLanguage(
        IEnumerable<G2ExcelTemplate> templates)
    {
        var byKey = new Dictionary<(string Name, string Language), G2ExcelTemplate>();
        var skipped = 0;

        foreach (var template in templates)
        {
            // Exact, case-sensitive key, so "de" and "DE" are both kept; the first occurrence
            // wins.
            var key = (template.Name, template.Language);
            if (byKey.TryAdd(key, template))
            {
                continue;
            }

            skipped++;
        }

        return (byKey.Values.ToList(), skipped);
    }
}
