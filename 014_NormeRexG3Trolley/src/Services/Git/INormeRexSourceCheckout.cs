/*
 * A contract for asynchronously checking out source into a workbench repository path for a G3
 * version string, returning a WorkspaceOperationResult.
 */
using System.Threading;
using System.Threading.Tasks;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Git;

public interface INormeRexSourceCheckout
{
    Task<WorkspaceOperationResult> CheckoutAsync(
        string workbenchRepositoryPath,
        string g3Version,
        CancellationToken cancellationToken = default);
}
