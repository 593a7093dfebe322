/*
 * Cleans externally supplied script source. It removes the first header region and the first
 * footer region, including each region's closing line break. It also removes every occurrence of
 * the marker text that prefixes former snippet directives, and leaves all other text unchanged.
 */
using System.Text.RegularExpressions;

namespace NormeRex.G3.Trolley.Services.Import;

internal static class ScriptCheckoutSourcePurifier
{
    private const string IncludeDirectiveCommenter = "//former snippet directive (do not remove this line):\u00A0";

    public static string PurifyExternalSource(string externalSource)
    {
        // Null becomes an empty string, and an empty string is returned as it is.
        if (string.IsNullOrEmpty(externalSource))
        {
            return externalSource ?? string.Empty;
        }

        // (?:.|\n) lets the lazy match cross lines up to the first "#endregion header" that is
        // followed by a line break. If that line has no break after it, nothing is removed.
        var match = Regex.Match(externalSource, @"#region header(?:.|\n)*?#endregion header(\n|\r\n)");
        var group = match.Groups[0];
        if (group.Success)
        {
            externalSource = externalSource.Remove(group.Index, group.Length);
        }

        var footerMatch = Regex.Match(externalSource, @"#region footer(?:.|\n)*?#endregion footer(\n|\r\n)");
        var footerGroup = footerMatch.Groups[0];
        if (footerGroup.Success)
        {
            externalSource = externalSource.Remove(footerGroup.Index, footerGroup.Length);
        }

        // Only the marker text is removed, in any case, and the directive text after it stays in
        // place.
        externalSource = externalSource.Replace(
            IncludeDirectiveCommenter,
            string.Empty,
            StringComparison.InvariantCultureIgnoreCase);

        return externalSource;
    }
}
