/*
 * A contract for an async fast-forward of the workbench repository at a path to origin master,
 * returning a WorkspaceOperationResult.
 */
using System.Threading;
using System.Threading.Tasks;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Git;

public interface IWorkbenchRepositorySync
{
    Task<WorkspaceOperationResult> FastForwardToOriginMasterAsync(
        string workbenchRepositoryPath,
        CancellationToken cancellationToken = default);
}
