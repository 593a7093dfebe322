/*
 * A contract for an async check of the workbench repository path before export, told whether a
 * customer repository is selected, returning a WorkspaceOperationResult.
 */
using System.Threading;
using System.Threading.Tasks;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Git;

public interface ICustomerScriptRepositoryExportPreflight
{
    Task<WorkspaceOperationResult> RunAsync(
        string workbenchRepositoryPath,
        bool hasCustomerRepositorySelected,
        CancellationToken cancellationToken = default);
}
