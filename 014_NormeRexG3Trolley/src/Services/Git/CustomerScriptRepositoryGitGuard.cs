/*
 * Answers git-state questions about a checkout for Export and Import: whether a path is a git
 * repository, whether it has uncommitted changes, and whether its branch is ahead of its upstream.
 * Both Assert methods run the same order of checks: a path that is not a repository passes, then
 * uncommitted changes fail, then unpushed commits fail. They differ only in the Export or Import
 * wording. A failing git command in the change checks counts as "no pending work", not as an
 * error.
 */
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Git;

/// <summary>Validates customer script checkout git state before Export.</summary>
public sealed class CustomerScriptRepositoryGitGuard : ICustomerScriptRepositoryGitGuard
{
    private readonly IGitCli _gitCli;

    public CustomerScriptRepositoryGitGuard(IGitCli gitCli) => _gitCli = gitCli;

    /// <summary>
    /// A cheap filesystem test comes first: .git may be a directory or a file (as in worktrees or
    /// submodules). Then "rev-parse --git-dir" confirms that git accepts it.
    /// </summary>
    public async Task<bool> IsGitRepositoryAsync(string path, CancellationToken cancellationToken = default)
    {
        if (!Directory.Exists(path))
        {
            return false;
        }

        string gitPath = Path.Combine(path, ".git");
        if (!Directory.Exists(gitPath) && !File.Exists(gitPath))
        {
            return false;
        }

        GitCliResult result = await _gitCli
            .RunAsync(path, ["rev-parse", "--git-dir"], cancellationToken)
            .ConfigureAwait(false);

        return result.IsSuccess;
    }

    public async Task<WorkspaceOperationResult> AssertNoPendingWorkAsync(
        string checkoutPath,
        string repositoryDescription,
        CancellationToken cancellationToken = default
    )
    {
        List<string> messages = [];

        if (!await IsGitRepositoryAsync(checkoutPath, cancellationToken).ConfigureAwait(false))
        {
            return new WorkspaceOperationResult(true, messages);
        }

        if (await HasUncommittedChangesAsync(checkoutPath, cancellationToken).ConfigureAwait(false))
        {
            messages.Add(
                $"Export aborted: {repositoryDescription} has uncommitted changes. Commit, stash, or discard them before export."
            );
            return new WorkspaceOperationResult(false, messages);
        }

        if (await HasUnpushedCommitsAsync(checkoutPath, cancellationToken).ConfigureAwait(false))
        {
            messages.Add(
                $"Export aborted: {repositoryDescription} has unpushed commits. Push or reset before export."
            );
            return new WorkspaceOperationResult(false, messages);
        }

        return new WorkspaceOperationResult(true, messages);
    }

    public async Task<WorkspaceOperationResult> AssertNoPendingWorkForImportAsync(
        string checkoutPath,
        string repositoryDescription,
        CancellationToken cancellationToken = default
    )
    {
        List<string> messages = [];

        if (!await IsGitRepositoryAsync(checkoutPath, cancellationToken).ConfigureAwait(false))
        {
            return new WorkspaceOperationResult(true, messages);
        }

        if (await HasUncommittedChangesAsync(checkoutPath, cancellationToken).ConfigureAwait(false))
        {
            messages.Add(
                $"Import aborted: {repositoryDescription} has uncommitted changes. Commit, stash, or discard them before import."
            );
            return new WorkspaceOperationResult(false, messages);
        }

        if (await HasUnpushedCommitsAsync(checkoutPath, cancellationToken).ConfigureAwait(false))
        {
            messages.Add(
                $"Import aborted: {repositoryDescription} has unpushed commits. Push or reset before import."
            );
            return new WorkspaceOperationResult(false, messages);
        }

        return new WorkspaceOperationResult(true, messages);
    }

    /// <summary>
    /// Any porcelain output, including untracked files, counts as uncommitted; a failed status
    /// returns false.
    /// </summary>
    public async Task<bool> HasUncommittedChangesAsync(string checkoutPath, CancellationToken cancellationToken)
    {
        GitCliResult result = await _gitCli
            .RunAsync(checkoutPath, ["status", "--porcelain"], cancellationToken)
            .ConfigureAwait(false);

        return result.IsSuccess && !string.IsNullOrWhiteSpace(result.StandardOutput);
    }

    /// <summary>
    /// With no upstream configured, the @{u} lookup fails and the result is false. Otherwise it
    /// counts commits reachable from HEAD but not from the upstream: output "3" gives true, "0" or
    /// unparseable output gives false.
    /// </summary>
    public async Task<bool> HasUnpushedCommitsAsync(string checkoutPath, CancellationToken cancellationToken)
    {
        GitCliResult upstreamResult = await _gitCli
            .RunAsync(
                checkoutPath,
                ["rev-parse", "--abbrev-ref", "--symbolic-full-name", "@{u}"],
                cancellationToken
            )
            .ConfigureAwait(false);

        if (!upstreamResult.IsSuccess || string.IsNullOrWhiteSpace(upstreamResult.StandardOutput))
        {
            return false;
        }

        GitCliResult countResult = await _gitCli
            .RunAsync(checkoutPath, ["rev-list", "--count", "@{u}..HEAD"], cancellationToken)
            .ConfigureAwait(false);

        if (!countResult.IsSuccess)
        {
            return false;
        }

        return int.TryParse(countResult.StandardOutput.Trim(), out int count) && count > 0;
    }
}
