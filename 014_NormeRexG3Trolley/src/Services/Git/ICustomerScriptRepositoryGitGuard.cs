/*
 * Async checks on a checkout path, each with an optional cancellation token. One checks whether a
 * path is a git repository. Two yes-or-no queries report uncommitted changes and unpushed commits.
 * Two assertions, one general and one for import, take a repository description and return a
 * WorkspaceOperationResult.
 */
using System.Threading;
using System.Threading.Tasks;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Git;

public interface ICustomerScriptRepositoryGitGuard
{
    Task<bool> IsGitRepositoryAsync(
        string path,
        CancellationToken cancellationToken = default);

    Task<WorkspaceOperationResult> AssertNoPendingWorkAsync(
        string checkoutPath,
        string repositoryDescription,
        CancellationToken cancellationToken = default);

    Task<WorkspaceOperationResult> AssertNoPendingWorkForImportAsync(
        string checkoutPath,
        string repositoryDescription,
        CancellationToken cancellationToken = default);

    Task<bool> HasUncommittedChangesAsync(
        string checkoutPath,
        CancellationToken cancellationToken = default);

    Task<bool> HasUnpushedCommitsAsync(
        string checkoutPath,
        CancellationToken cancellationToken = default);
}
