/*
 * Brings the Workbench repository up to origin/master by running git fetch, checkout master and a
 * fast-forward-only merge, in that order, through the injected git runner. Each step runs only if
 * the previous one succeeded. The first failure ends the run with a false result that carries the
 * progress message plus that step's git output. Success returns true with both the starting and
 * the completion message.
 */
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Git;

/// <summary>
/// Keeps the Workbench repository aligned with origin/master before export.
/// </summary>
public sealed class WorkbenchRepositorySync : IWorkbenchRepositorySync
{
    private readonly IGitCli _gitCli;

    public WorkbenchRepositorySync(IGitCli gitCli)
    {
        _gitCli = gitCli;
    }

    public async Task<WorkspaceOperationResult> FastForwardToOriginMasterAsync(string workbenchRepositoryPath, CancellationToken cancellationToken = default)
    {
        List<string> messages = new List<string>();

        // A blank or nonexistent path returns at once, without running git and without the
        // progress message.
        if (string.IsNullOrWhiteSpace(workbenchRepositoryPath) || !Directory.Exists(workbenchRepositoryPath))
        {
            return new WorkspaceOperationResult(false, new[] { "Workbench repository path is missing or invalid." });
        }

        messages.Add("Updating workbench repository to latest origin/master…");

        GitCliResult fetchResult = await _gitCli.RunAsync(workbenchRepositoryPath, new[] { "fetch", "origin" }, cancellationToken).ConfigureAwait(false);
        if (!fetchResult.IsSuccess)
        {
            messages.Add(FormatGitFailure("Could not fetch workbench repository.", fetchResult));
            return new WorkspaceOperationResult(false, messages);
        }

        GitCliResult checkoutMasterResult = await _gitCli.RunAsync(workbenchRepositoryPath, new[] { "checkout", "master" }, cancellationToken).ConfigureAwait(false);
        if (!checkoutMasterResult.IsSuccess)
        {
            messages.Add(FormatGitFailure("Could not check out master in the workbench repository.", checkoutMasterResult));
            return new WorkspaceOperationResult(false, messages);
        }

        // With --ff-only, git fails instead of creating a merge commit when local master has
        // diverged from origin/master, so this step never adds local merge history.
        GitCliResult mergeResult = await _gitCli.RunAsync(workbenchRepositoryPath, new[] { "merge", "--ff-only", "origin/master" }, cancellationToken).ConfigureAwait(false);
        if (!mergeResult.IsSuccess)
        {
            messages.Add(FormatGitFailure("Could not fast-forward workbench repository to origin/master.", mergeResult));
            return new WorkspaceOperationResult(false, messages);
        }

        messages.Add("Workbench repository is up to date with origin/master.");
        return new WorkspaceOperationResult(true, messages);
    }

    private static string FormatGitFailure(string prefix, GitCliResult result)
    {
        // Standard error is preferred as the detail, with standard output as the fallback when
        // stderr is blank; if both are blank, only the prefix is returned.
        string detail = string.IsNullOrWhiteSpace(result.StandardError) ? result.StandardOutput : result.StandardError;
        if (!string.IsNullOrWhiteSpace(detail))
        {
            return prefix + " " + detail;
        }

        return prefix;
    }
}
