/*
 * A contract for one async workspace preparation run from an ExportRequest, returning an
 * ExportResult and optionally reporting text progress.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace NormeRex.G3.Trolley.Services.Export;

public interface IExportService
{
    Task<ExportResult> RunWorkspacePreparationAsync(
        ExportRequest request,
        IProgress<string>? progress = null,
        CancellationToken cancellationToken = default);
}
