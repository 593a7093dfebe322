/*
 * Naming and safety rules for session work branches. These cover building a timestamped name,
 * deciding whether work may continue on a branch or a local branch may be deleted, and shortening
 * origin remote refs. The master and default-branch checks trim and ignore case.
 */
namespace NormeRex.G3.Trolley.Services.Git;

/// <summary>Git branch name rules for Trolley CustomerScripts 仓库的“本次会话”工作分支。</summary>
internal static class CustomerScriptRepositorySessionBranchNames
{
    /// <summary>
    /// Compared case-insensitively after trimming, so "Master" and " master " count as this branch
    /// too.
    /// </summary>
    public const string MasterBranchName = "master";

    /// <summary>
    /// 创建本次会话独立分支的名称，形如 trolley/20260522-100530。
    /// 格式：yyyyMMdd-HHmmss（UTC），可选追加毫秒。命名字符符合 Git ref 规则（仅字母/数字/连字符/斜杠）。
    /// </summary>
    public static string CreateTimestampBranchName(bool includeMilliseconds = false)
    {
        // Invariant culture keeps the stamp in ASCII digits whatever the user's locale. The
        // millisecond form adds three digits, which separates names created within the same
        // second.
        var stamp = includeMilliseconds
            ? DateTime.UtcNow.ToString("yyyyMMdd-HHmmssfff", System.Globalization.CultureInfo.InvariantCulture)
            : DateTime.UtcNow.ToString("yyyyMMdd-HHmmss", System.Globalization.CultureInfo.InvariantCulture);
        return "trolley/" + stamp;
    }

    /// <summary>
    /// Null, blank and master (in any case) return false. For example, " Master " gives false and
    /// "trolley/x" gives true.
    /// </summary>
    public static bool AllowContinueOnBranch(string? branchName)
    {
        if (string.IsNullOrWhiteSpace(branchName))
        {
            return false;
        }

        return !string.Equals(branchName.Trim(), MasterBranchName, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Refuses blank names, master, and the default remote branch. When the default name is null or
    /// blank, only the master check applies.
    /// </summary>
    public static bool MayDeleteLocalBranch(string? branchName, string? defaultRemoteBranchShortName)
    {
        if (string.IsNullOrWhiteSpace(branchName))
        {
            return false;
        }

        var trimmed = branchName.Trim();
        if (string.Equals(trimmed, MasterBranchName, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // Both sides are trimmed and compared ignoring case, so "Main" matches a default of "main
        // ".
        if (!string.IsNullOrWhiteSpace(defaultRemoteBranchShortName)
            && string.Equals(trimmed, defaultRemoteBranchShortName.Trim(), StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Strips a leading origin prefix: "refs/remotes/origin/main" and "origin/main" both give
    /// "main". Any other ref, such as "upstream/dev", comes back trimmed but otherwise unchanged.
    /// </summary>
    public static string? ShortNameFromRemoteRef(string? remoteRef)
    {
        if (string.IsNullOrWhiteSpace(remoteRef))
        {
            return null;
        }

        var trimmed = remoteRef.Trim();
        // Prefix checks are ordinal and case-sensitive, unlike the branch-name comparisons above.
        const string originRefPrefix = "refs/remotes/origin/";
        if (trimmed.StartsWith(originRefPrefix, StringComparison.Ordinal))
        {
            return trimmed[originRefPrefix.Length..];
        }

        const string originPrefix = "origin/";
        if (trimmed.StartsWith(originPrefix, StringComparison.Ordinal))
        {
            return trimmed[originPrefix.Length..];
        }

        return trimmed;
    }
}
