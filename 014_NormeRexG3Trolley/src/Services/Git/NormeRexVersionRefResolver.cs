/*
 * Turns a user-supplied G3 version into a NormeRexVersionRef and the ordered git ref names to try
 * for it. TryResolve maps master, or any form of NightlyVersion, to the master branch and
 * everything else to a release/v tag. CandidateGitRefs then expands a tag into fallbacks that
 * NormeRexSourceCheckout tries in order.
 */
namespace NormeRex.G3.Trolley.Services.Git;

/// <summary>Resolves G3 versions (or references) to a NormeRex source git ref.</summary>
public static class NormeRexVersionRefResolver
{
    public const string MasterBranchName = "master";

    private const string ReleaseTagPrefix = "release/v";
    private const string NightlyVersion = "99.99.99.99";

    public static bool TryResolve(string g3Version, out NormeRexVersionRef resolved, out string errorMessage)
    {
        resolved = default;
        errorMessage = string.Empty;
        if (string.IsNullOrWhiteSpace(g3Version))
        {
            errorMessage = "G3 version is empty.";
            return false;
        }

        var trimmed = g3Version.Trim();
        // NightlyVersion matches bare or after release/v or release/, so each of those forms
        // resolves to master.
        if (string.Equals(trimmed, MasterBranchName, StringComparison.OrdinalIgnoreCase)
            || string.Equals(VersionFromGitRef(trimmed), NightlyVersion, StringComparison.Ordinal))
        {
            resolved = new NormeRexVersionRef(NormeRexVersionRefKind.MasterBranch, MasterBranchName);
            return true;
        }

        // A value already carrying release/v is kept as typed, including its case.
        if (trimmed.StartsWith(ReleaseTagPrefix, StringComparison.OrdinalIgnoreCase))
        {
            resolved = new NormeRexVersionRef(NormeRexVersionRefKind.ReleaseTag, trimmed);
            return true;
        }

        // Anything else gets the prefix added without validation, e.g. 2.5.1 becomes
        // release/v2.5.1 and abc becomes release/vabc.
        var releaseTag = ReleaseTagPrefix + trimmed;
        resolved = new NormeRexVersionRef(NormeRexVersionRefKind.ReleaseTag, releaseTag);
        return true;
    }

    /// <summary>Ordered candidates to try (exact tag first, then related release refs).</summary>
    public static IReadOnlyList<string> CandidateGitRefs(NormeRexVersionRef versionRef)
    {
        // Example: release/v2.5.1 yields release/v2.5.1, release/2.5.1, release/2.5; the second
        // release/v form is dropped as a duplicate.
        if (versionRef.Kind == NormeRexVersionRefKind.MasterBranch)
            return [MasterBranchName];

        var candidates = new List<string>();
        AddCandidate(candidates, versionRef.GitRef);

        var version = VersionFromGitRef(versionRef.GitRef);
        if (version is null)
            return candidates;

        AddCandidate(candidates, ReleaseTagPrefix + version);
        AddCandidate(candidates, "release/" + version);

        // Only versions with at least three dot-separated parts and numeric first two add a
        // major.minor fallback, so 2.5 adds none.
        var majorMinor = MajorMinor(version);
        if (majorMinor is not null)
            AddCandidate(candidates, "release/" + majorMinor);

        return candidates;
    }

    /// <summary>
    /// Strips release/v or release/ ignoring case, testing release/v first since otherwise
    /// release/v2.5 would yield v2.5. A bare value counts only when it consists of digits and dots;
    /// otherwise the result is null.
    /// </summary>
    private static string? VersionFromGitRef(string gitRef)
    {
        if (gitRef.StartsWith(ReleaseTagPrefix, StringComparison.OrdinalIgnoreCase))
            return gitRef[ReleaseTagPrefix.Length..];
        if (gitRef.StartsWith("release/", StringComparison.OrdinalIgnoreCase))
            return gitRef["release/".Length..];
        return LooksLikeVersion(gitRef) ? gitRef : null;
    }

    private static string? MajorMinor(string version)
    {
        var parts = version.Split('.');
        if (parts.Length < 3)
            return null;
        if (parts[0].Length == 0 || parts[1].Length == 0)
            return null;
        if (!parts[0].All(char.IsDigit) || !parts[1].All(char.IsDigit))
            return null;
        return parts[0] + "." + parts[1];
    }

    private static bool LooksLikeVersion(string value)
        => value.Length > 0 && value.All(static c => char.IsDigit(c) || c == '.');

    /// <summary>
    /// Keeps insertion order and skips names already present, ignoring case.
    /// </summary>
    private static void AddCandidate(List<string> names, string candidate)
    {
        if (names.Exists(name => string.Equals(name, candidate, StringComparison.OrdinalIgnoreCase)))
            return;

        names.Add(candidate);
    }
}
