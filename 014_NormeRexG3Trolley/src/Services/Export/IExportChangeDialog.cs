/*
 * A contract for showing export change items with a summary text and an optional customer scripts
 * checkout path, as an awaitable task.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NormeRex.G3.Trolley.Services.Export;

public interface IExportChangeDialog
{
    Task ShowAsync(
        IReadOnlyList<ExportChangeItem> items,
        string exportSummary,
        string? customerScriptsCheckoutPath,
        CancellationToken cancellationToken = default);
}
