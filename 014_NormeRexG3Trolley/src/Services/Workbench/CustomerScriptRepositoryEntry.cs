namespace NormeRex.G3.Trolley.Services.Workbench;

/// <summary>
/// Customer script repository with its ZENSANIA URL and its original URL.
/// </summary>
public sealed record CustomerScriptRepositoryEntry(
    string Name,
    string? ZensaniaUrl,
    string? OriginalUrl)
{
    /// <summary>
    /// True when at least one of the two URLs has non-whitespace text; a blank string counts as
    /// absent.
    /// </summary>
    public bool HasAnyUrl => !string.IsNullOrWhiteSpace(ZensaniaUrl) ||
                           !string.IsNullOrWhiteSpace(OriginalUrl);
}
