/*
 * Checks workbench state before Export, in two steps. The legacy CustomerScriptsRepository path
 * goes through the guard's AssertNoPendingWorkAsync, which passes when the path is not a git
 * repository and fails on uncommitted changes or unpushed commits; on failure its messages are
 * copied into the result. Then, when no customer repository is selected, a git checkout under
 * CustomerScripts aborts the export. The legacy check runs first, so its failure is reported
 * alone.
 */
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Git;

/// <summary>Validates customer script repository state before Export.</summary>
public sealed class CustomerScriptRepositoryExportPreflight : ICustomerScriptRepositoryExportPreflight
{
    private readonly ICustomerScriptRepositoryGitGuard _gitGuard;

    public CustomerScriptRepositoryExportPreflight(ICustomerScriptRepositoryGitGuard gitGuard) =>
        _gitGuard = gitGuard;

    public async Task<WorkspaceOperationResult> RunAsync(
        string workbenchRepositoryPath,
        bool hasCustomerRepositorySelected,
        CancellationToken cancellationToken = default
    )
    {
        List<string> messages = [];

        string legacyPath = WorkbenchLayout.CustomerScriptsRepositoryPath(workbenchRepositoryPath);
        WorkspaceOperationResult legacyPreflight = await _gitGuard
            .AssertNoPendingWorkAsync(
                legacyPath,
                "the legacy CustomerScriptsRepository checkout",
                cancellationToken
            )
            .ConfigureAwait(false);
        if (!legacyPreflight.Success)
        {
            messages.AddRange(legacyPreflight.Messages);
            return new WorkspaceOperationResult(false, messages);
        }

        string customerCheckoutPath = WorkbenchLayout.CustomerScriptsPath(workbenchRepositoryPath);
        // With a repository selected, the CustomerScripts checkout is not inspected here at all.
        if (
            !hasCustomerRepositorySelected
            && await _gitGuard.IsGitRepositoryAsync(customerCheckoutPath, cancellationToken).ConfigureAwait(false)
        )
        {
            messages.Add(
                "Export aborted: no customer script repository is selected but CustomerScripts contains a git checkout. Select a customer repository or remove the checkout."
            );
            return new WorkspaceOperationResult(false, messages);
        }

        return new WorkspaceOperationResult(true, messages);
    }
}
