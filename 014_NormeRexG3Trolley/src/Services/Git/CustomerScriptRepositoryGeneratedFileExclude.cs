using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Git;

/// <summary>
/// Local <c>.git/info/exclude</c> entries for generated customer script checkout files.
/// </summary>
internal static class CustomerScriptRepositoryGeneratedFileExclude
{
    /// <summary>
    /// The leading slash anchors the pattern to the checkout root only.
    /// </summary>
    private static readonly string[] Patterns =
    [
        "/scripts.index.json",
    ];

    public static WorkspaceOperationResult Ensure(string customerScriptCheckoutPath) =>
        GitInfoExclude.EnsurePatterns(
            customerScriptCheckoutPath,
            Patterns,
            "Skipped customer script .git/info/exclude update (no .git directory).",
            ".git/info/exclude already contains generated checkout patterns."
        );

    /// <summary>Patterns written to customer script <c>.git/info/exclude</c> for generated outputs.</summary>
    internal static IReadOnlyList<string> PatternList => Patterns;
}
