namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Folder names of the workbench launch menu, where tools such as WinRAR are kept.
/// </summary>
internal static class LaunchMenuPaths
{
    public const string WinRarFolderName = "WinRAR";
    public const string ShortcutsFolderName = "Shortcuts";

    /// <summary>
    /// Places of a tool in the older flat layout: anchor/folder/exe, then anchor/exe.
    /// </summary>
    public static IEnumerable<string> GetLegacyFlatPathCandidates(string anchor, string folderName, string executableName)
    {
        yield return Path.Combine(anchor, folderName, executableName);
        yield return Path.Combine(anchor, executableName);
    }
}
