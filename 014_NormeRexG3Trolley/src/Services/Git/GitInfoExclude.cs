using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Git;

/// <summary>向版本库 .git/info/exclude 追加忽略规则（不修改受 Git 跟踪的 .gitignore）。</summary>
internal static class GitInfoExclude
{
    public static WorkspaceOperationResult EnsurePatterns(
        string repositoryRoot,
        IReadOnlyList<string> patterns,
        string skipWhenNoGitMessage,
        string alreadyContainsMessage)
    {
        // ".git" may be a file in worktrees and submodules, so either form counts as a repository;
        // in that case the exclude path built below is still under repositoryRoot.
        var gitMetadataPath = Path.Combine(repositoryRoot, ".git");
        // With no Git metadata this succeeds with the skip message and writes nothing.
        if (!Directory.Exists(gitMetadataPath) && !File.Exists(gitMetadataPath))
        {
            return new WorkspaceOperationResult(true, [skipWhenNoGitMessage]);
        }

        var excludePath = Path.Combine(repositoryRoot, ".git", "info", "exclude");
        var excludeDirectory = Path.GetDirectoryName(excludePath);
        if (!string.IsNullOrEmpty(excludeDirectory))
        {
            Directory.CreateDirectory(excludeDirectory);
        }

        // Existing rules are compared trimmed and case-insensitively, and comment lines are
        // ignored, so rerunning never adds duplicates.
        var existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        if (File.Exists(excludePath))
        {
            foreach (var line in File.ReadAllLines(excludePath))
            {
                var normalized = line.Trim();
                if (!string.IsNullOrEmpty(normalized) && !normalized.StartsWith('#'))
                {
                    existing.Add(normalized);
                }
            }
        }

        var missing = new List<string>();
        foreach (var pattern in patterns)
        {
            // Add also deduplicates repeated entries within patterns itself.
            if (existing.Add(pattern))
            {
                missing.Add(pattern);
            }
        }

        if (missing.Count == 0)
        {
            return new WorkspaceOperationResult(true, [alreadyContainsMessage]);
        }

        var linesToAppend = missing.ToList();
        // A leading newline keeps the first new rule off the last existing line when the file
        // lacks a trailing newline; an empty file gets no blank first line.
        if (File.Exists(excludePath) && new FileInfo(excludePath).Length > 0)
        {
            File.AppendAllText(excludePath, Environment.NewLine + string.Join(Environment.NewLine, linesToAppend) + Environment.NewLine);
        }
        else
        {
            File.WriteAllText(excludePath, string.Join(Environment.NewLine, linesToAppend) + Environment.NewLine);
        }

        return new WorkspaceOperationResult(
            true,
            [$"Updated .git/info/exclude: {string.Join(", ", missing)}."]);
    }
}
