/*
 * Lists the working-tree changes in the customer script checkout for export. It runs git status in
 * porcelain v1 form, parses the output with GitStatusPorcelainParser, and drops paths that
 * GitInfoExcludePathMatcher reports as excluded for that checkout. A failed status gives an
 * unsuccessful result with no items and git's trimmed stderr, or a fixed message when stderr is
 * blank.
 */
using NormeRex.G3.Trolley.Services.Export;

namespace NormeRex.G3.Trolley.Services.Git;

/// <summary>Lists working-tree changes in the customer script repository checkout.</summary>
public sealed class CustomerScriptRepositoryDiff : ICustomerScriptRepositoryDiff
{
    private readonly IGitCli _gitCli;

    public CustomerScriptRepositoryDiff(IGitCli gitCli) => _gitCli = gitCli;

    public async Task<CustomerScriptRepositoryDiffResult> GetWorkingTreeChangesAsync(
        string customerScriptsCheckoutPath,
        CancellationToken cancellationToken = default
    )
    {
        // "-uall" lists each untracked file instead of collapsing untracked directories, so every
        // new script becomes its own item.
        GitCliResult statusResult = await _gitCli
            .RunAsync(customerScriptsCheckoutPath, ["status", "--porcelain=v1", "-uall"], cancellationToken)
            .ConfigureAwait(false);

        if (!statusResult.IsSuccess)
        {
            string error = string.IsNullOrWhiteSpace(statusResult.StandardError)
                ? "git status failed."
                : statusResult.StandardError.Trim();
            return new CustomerScriptRepositoryDiffResult(false, Array.Empty<ExportChangeItem>(), error);
        }

        var items = GitStatusPorcelainParser.Parse(statusResult.StandardOutput)
            .Where(item =>
                !GitInfoExcludePathMatcher.IsExcluded(customerScriptsCheckoutPath, item.RelativePath)
            )
            .ToList();

        return new CustomerScriptRepositoryDiffResult(true, items, null);
    }
}
