/*
 * A contract for asynchronously collecting the working tree changes of a customer scripts checkout
 * into a diff result.
 */
using System.Threading;
using System.Threading.Tasks;

namespace NormeRex.G3.Trolley.Services.Git;

public interface ICustomerScriptRepositoryDiff
{
    Task<CustomerScriptRepositoryDiffResult> GetWorkingTreeChangesAsync(
        string customerScriptsCheckoutPath,
        CancellationToken cancellationToken = default);
}
