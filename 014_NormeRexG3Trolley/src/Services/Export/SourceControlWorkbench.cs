namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Paths of the workbench as they are shown to the user.
/// </summary>
internal static class SourceControlWorkbench
{
    /// <summary>
    /// The full path of a folder, or null for an empty or invalid path.
    /// </summary>
    public static string? GetDisplayPath(string path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            return null;
        }

        try
        {
            return Path.GetFullPath(path);
        }
        catch (Exception ex) when (ex is ArgumentException or NotSupportedException or PathTooLongException)
        {
            return null;
        }
    }
}
