namespace ZENSANIA.DevExpressGenericDialogs.Helper;

/// <summary>
///     The version order of changelog entries, shared by the changelog summary and details dialogs.
/// </summary>
public static class ChangelogHelper
{
    /// <summary>
    ///     Versions compare numerically on the part before the first space, so "10.0.0" sorts above "9.1.0";
    ///     null counts as 0.0.0 and an unparsable value throws.
    /// </summary>
    public static readonly IComparer<string> VersionComparer =
        Comparer<string>.Create((version1, version2) => ParseVersion(version1).CompareTo(ParseVersion(version2)));

    /// <summary>
    ///     The numeric version of a changelog version text such as "1.2.0 (beta)".
    /// </summary>
    public static Version ParseVersion(string version)
    {
        return Version.Parse(version?.Split(' ')[0] ?? "0.0.0");
    }
}
