namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Finds the repository the program runs from.
/// </summary>
internal static class PathResolver
{
    /// <summary>
    /// The nearest folder above the program that holds a .git entry, else the program folder.
    /// </summary>
    public static string RepoRoot { get; } = FindRepoRoot(AppContext.BaseDirectory);

    private static string FindRepoRoot(string start)
    {
        for (var directory = new DirectoryInfo(start); directory is not null; directory = directory.Parent)
        {
            if (Directory.Exists(Path.Combine(directory.FullName, ".git")) || File.Exists(Path.Combine(directory.FullName, ".git")))
            {
                return directory.FullName;
            }
        }

        return start;
    }
}
