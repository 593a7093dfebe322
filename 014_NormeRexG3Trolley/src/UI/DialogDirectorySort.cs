using System.ComponentModel;

namespace NormeRex.G3.Trolley.UI;

/// <summary>
/// Shared sort contract for Trolley dialog file lists. Sort by
/// <see cref="DirectorySortKeyProperty"/> ascending, then <see cref="NameSortKeyProperty"/>
/// ascending, so entries with an empty directory stay grouped and sortable at the end.
/// Sorting uses a non-printing sentinel key for an empty directory.
/// </summary>
internal static class DialogDirectorySort
{
    /// <summary>
    /// Sentinel sort key for rows whose logical directory is empty. <see cref="string.CompareOrdinal(string, string)"/>
    /// treats any real directory path as less than this value, so empty rows sort last
    /// without disturbing alphabetical order among non-empty directories.
    /// </summary>
    internal const char EmptyDirectorySortSentinel = '\uFFFF';

    /// <summary>
    /// These strings must match the bound row property names exactly, or the sort silently has no
    /// effect.
    /// </summary>
    internal const string DirectorySortKeyProperty = "DirectorySortKey";
    internal const string NameSortKeyProperty = "Name";

    /// <summary>Non-printing sort key used in place of an empty logical directory field.</summary>
    public static string SortKey(string? directory) =>
        string.IsNullOrEmpty(directory)
            ? EmptyDirectorySortSentinel.ToString()
            : directory;

    /// <summary>Clears and reapplies the standard directory, then name ascending descriptions.</summary>
    public static void ApplyDefaultSortDescriptions(ICollectionView view)
    {
        // Clearing first makes repeated calls idempotent instead of stacking duplicate
        // descriptions.
        view.SortDescriptions.Clear();
        // Directory is the primary key, so rows whose directory is null or empty share the
        // sentinel key and stay together, ordered among themselves by Name.
        view.SortDescriptions.Add(new SortDescription(DirectorySortKeyProperty, ListSortDirection.Ascending));
        view.SortDescriptions.Add(new SortDescription(NameSortKeyProperty, ListSortDirection.Ascending));
    }
}
