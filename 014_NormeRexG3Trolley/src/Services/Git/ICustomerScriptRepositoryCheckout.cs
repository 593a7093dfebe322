using System.Threading;
using System.Threading.Tasks;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Git;

public interface ICustomerScriptRepositoryCheckout
{
    /// <summary>
    /// The original URL is optional; the ZENSANIA URL is always required.
    /// </summary>
    Task<WorkspaceOperationResult> CheckoutAsync(
        string workbenchRepositoryPath,
        string customerName,
        string zensaniaUrl,
        string? originalUrl,
        CancellationToken cancellationToken = default);
}
