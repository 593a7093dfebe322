namespace NormeRex.G3.Trolley.Services.Import;

/// <summary>
/// Runs one Changed Scripts Import for the selected project, user and checkout.
/// </summary>
public interface IImportService
{
    /// <summary>
    /// Reads checkout files, runs the External Debug pre-check, shows the grid,
    /// hands the trimmed set to the NormeRex import and reports the outcome.
    /// Progress lines are forwarded verbatim to the REMove log.
    /// </summary>
    Task<ImportResult> RunImportAsync(ImportRequest request, IProgress<string>? progress = null,
        CancellationToken cancellationToken = default);
}
