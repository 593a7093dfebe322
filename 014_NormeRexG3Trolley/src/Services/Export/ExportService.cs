/*
 * Turns an ExportRequest into an ExportResult that carries a message log. The public entry wraps
 * the step runner so that any exception except cancellation ends as an aborted result. The runner
 * first checks the request, then calls the injected services in a fixed order and returns through
 * Abort at the first failure. Each message is handed to OperationLog together with the shared log
 * list and the optional progress reporter, so the returned log holds the messages produced up to
 * the point where the run ended. AddStep turns each service's WorkspaceOperationResult into a
 * success flag after logging its messages.
 */
using System.Runtime.InteropServices;
using NormeRex.G3.Trolley.Services.Database;
using NormeRex.G3.Trolley.Services.Git;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Runs the export as a chain of steps that each stop the run on failure: prepare the workbench,
/// check out the customer script repository, write the G3 checkout, the table scripts and the G2
/// scripts and templates, then show what changed in the customer script repository.
/// </summary>
public sealed class ExportService(
    IWorkbenchRepositoryValidator workbenchRepositoryValidator,
    IDatabaseConnectionService databaseConnectionService,
    INormeRexSourceCheckout normeRexSourceCheckout,
    IWorkbenchWorkspaceService workbenchWorkspaceService,
    IG2ScriptReader g2ScriptReader,
    IG2ScriptExporter g2ScriptExporter,
    IG2ExcelTemplateReader g2ExcelTemplateReader,
    IG2ExcelTemplateExporter g2ExcelTemplateExporter,
    INormeRexScriptCheckoutGenerator scriptCheckoutGenerator,
    IG3ScriptExporter g3ScriptExporter,
    INormeRexExternalDebugStartParameterWriter externalDebugStartParameterWriter,
    ICustomerScriptRepositoryCheckout customerScriptRepositoryCheckout,
    ICustomerScriptRepositoryExportPreflight customerScriptRepositoryExportPreflight,
    IWorkbenchRepositorySync workbenchRepositorySync,
    ICustomerScriptRepositoryDiff customerScriptRepositoryDiff,
    IExportChangeDialog exportChangeDialog,
    IG3TableSchemaExporter g3TableSchemaExporter) : IExportService
{
    /// <summary>
    /// The log list is created here and passed down, so both aborted and successful results carry
    /// the messages gathered so far. Cancellation is not caught: an OperationCanceledException
    /// reaches the caller instead of becoming a failed result.
    /// </summary>
    public async Task<ExportResult> RunWorkspacePreparationAsync(
        ExportRequest request,
        IProgress<string>? progress = null,
        CancellationToken cancellationToken = default)
    {
        List<string> log = [];
        OperationLog.Add(log, progress, "Starting export.");
        try
        {
            return await RunStepsAsync(request, log, progress, cancellationToken).ConfigureAwait(true);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // A database read or the hosted server layer may throw; the run then ends like a failed step.
            return Abort(log, progress, ex.Message);
        }
    }

    private async Task<ExportResult> RunStepsAsync(
        ExportRequest request,
        List<string> log,
        IProgress<string>? progress,
        CancellationToken cancellationToken)
    {
        // The validator's messages are logged even when the repository is valid.
        ValidationResult validation = workbenchRepositoryValidator.Validate(request.WorkbenchRepositoryPath);
        OperationLog.AddRange(log, progress, validation.Messages);
        if (!validation.IsValid)
        {
            return Abort(log, progress, "the workbench repository is not valid.");
        }

        string workbenchRoot = request.WorkbenchRepositoryPath;
        // Blank or whitespace connection strings become null, which is how the later checks tell
        // that a database is missing; any other text passes through NormalizePastedText before it
        // is used.
        string? g3ConnectionString = string.IsNullOrWhiteSpace(request.G3DatabaseConnectionString)
            ? null
            : ConnectionStringHelper.NormalizePastedText(request.G3DatabaseConnectionString);
        string? g2ConnectionString = string.IsNullOrWhiteSpace(request.G2DatabaseConnectionString)
            ? null
            : ConnectionStringHelper.NormalizePastedText(request.G2DatabaseConnectionString);
        // The Excel template step also requires this flag, so templates are exported only when G2
        // data export is enabled.
        bool isG2Needed = request.IsExportG2DataEnabled;

        // The G3 prerequisites are checked before the preflight and sync steps run, so a missing
        // connection, user or executable aborts before any repository step is called.
        if (request.IsExportG3DataEnabled)
        {
            if (g3ConnectionString is null)
            {
                return Abort(log, progress, "G3 export needs a G3 database connection.");
            }

            if (request.SelectedG3User is null)
            {
                return Abort(log, progress, "G3 export needs a NormeRex user.");
            }

            if (string.IsNullOrWhiteSpace(request.NormeRexExecutablePath) || !File.Exists(request.NormeRexExecutablePath))
            {
                return Abort(log, progress, "NormeRex executable path is missing or invalid.");
            }
        }

        if (isG2Needed && g2ConnectionString is null)
        {
            return Abort(log, progress, "G2 export needs a G2 database connection.");
        }

        // Either URL being set counts as having a customer repository. This flag drives the
        // preflight and the final changed-file listing, while the checkout call below runs
        // regardless, with a null name or Zensania URL passed as an empty string.
        bool hasCustomerRepository = !string.IsNullOrWhiteSpace(request.CustomerScriptRepositoryZensaniaUrl)
            || !string.IsNullOrWhiteSpace(request.CustomerScriptRepositoryOriginalUrl);

        if (!AddStep(log, progress, await customerScriptRepositoryExportPreflight
                .RunAsync(workbenchRoot, hasCustomerRepository, cancellationToken).ConfigureAwait(false)))
        {
            return Abort(log, progress, "the customer script repository has pending work.");
        }

        if (!AddStep(log, progress, await workbenchRepositorySync
                .FastForwardToOriginMasterAsync(workbenchRoot, cancellationToken).ConfigureAwait(false)))
        {
            return Abort(log, progress, "the workbench repository could not be updated.");
        }

        // Because || short-circuits, EnsureGitExclude runs only after EnsureWorkAreas succeeds.
        // Both failures lead to the same abort reason.
        if (!AddStep(log, progress, workbenchWorkspaceService.EnsureWorkAreas(workbenchRoot))
            || !AddStep(log, progress, workbenchWorkspaceService.EnsureGitExclude(workbenchRoot)))
        {
            return Abort(log, progress, "the work areas could not be prepared.");
        }

        // An explicit G3Version wins. When it is blank, the version reported by the G3 database
        // check is used instead, and the null-forgiving operator assumes a valid database reports
        // one.
        string g3Version = request.G3Version;
        if (request.IsExportG3DataEnabled)
        {
            DatabaseConnectionCheckResult g3Check = await databaseConnectionService
                .CheckG3Async(g3ConnectionString!, cancellationToken).ConfigureAwait(false);
            OperationLog.Add(log, progress, g3Check.Message);
            if (!g3Check.IsValidG3Database)
            {
                // IsConnected separates an unreachable database from a reachable one that fails
                // the G3 validity check, so the two cases give different abort reasons.
                return Abort(log, progress, g3Check.IsConnected
                    ? "the database is not a valid G3 NormeRex database."
                    : "G3 database connection failed.");
            }

            g3Version = string.IsNullOrWhiteSpace(g3Version) ? g3Check.Version! : g3Version;
            if (!AddStep(log, progress, await normeRexSourceCheckout
                    .CheckoutAsync(workbenchRoot, g3Version, cancellationToken).ConfigureAwait(false)))
            {
                return Abort(log, progress, "the NormeRex source could not be checked out.");
            }
        }

        if (isG2Needed)
        {
            DatabaseConnectionCheckResult g2Check = await databaseConnectionService
                .CheckG2Async(g2ConnectionString!, cancellationToken).ConfigureAwait(false);
            OperationLog.Add(log, progress, g2Check.Message);
            if (!g2Check.IsValidG2Database)
            {
                return Abort(log, progress, g2Check.IsConnected
                    ? "the database is not a valid G2 database."
                    : "G2 database connection failed.");
            }
        }

        // The customer repository is checked out only after both database checks have passed, so a
        // bad connection stops the run before this step.
        if (!AddStep(log, progress, await customerScriptRepositoryCheckout.CheckoutAsync(
                workbenchRoot,
                request.CustomerScriptRepositoryName ?? string.Empty,
                request.CustomerScriptRepositoryZensaniaUrl ?? string.Empty,
                request.CustomerScriptRepositoryOriginalUrl,
                cancellationToken).ConfigureAwait(false)))
        {
            return Abort(log, progress, "the customer script repository could not be checked out.");
        }

        if (request.IsExportG3DataEnabled)
        {
            OperationLog.Add(log, progress, "Generating G3 script checkout…");
            // Generation runs on the thread pool and receives the process architecture in lower
            // case, for example Architecture.X64 becomes "x64". The token passed to Task.Run only
            // stops the work if cancellation is requested before it starts.
            var checkout = await Task.Run(
                () => scriptCheckoutGenerator.GenerateExternalDebugFiles(
                    g3ConnectionString!,
                    request.SelectedG3User,
                    request.NormeRexExecutablePath!,
                    RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant()),
                cancellationToken).ConfigureAwait(false);
            // A successful result with a null Value still aborts. The reason falls back from
            // ShortMessage to DetailedMessage and then to a fixed text.
            if (!checkout.Successful || checkout.Value is null)
            {
                return Abort(log, progress, "could not generate the G3 script checkout: "
                    + (checkout.ShortMessage ?? checkout.DetailedMessage ?? "no files were returned."));
            }

            // The script export, the external debug start parameters and the table schema export
            // run in that order, and the first failure skips the rest. The schema export runs on
            // the thread pool with the requested SQL Server version.
            if (!AddStep(log, progress, g3ScriptExporter.Export(workbenchRoot, checkout.Value, request.NormeRexExecutablePath!))
                || !AddStep(log, progress, externalDebugStartParameterWriter.ConfigureExternalDebug(
                    request.NormeRexExecutablePath!, workbenchRoot, g3ConnectionString!, request.DebuggerAttachTimeoutSeconds))
                || !AddStep(log, progress, await Task.Run(
                    () => g3TableSchemaExporter.Export(workbenchRoot, g3ConnectionString!, request.TargetSqlServerVersion),
                    cancellationToken).ConfigureAwait(false)))
            {
                return Abort(log, progress, "the G3 export failed.");
            }
        }

        if (request.IsExportG2DataEnabled)
        {
            // The reader returns no success flag; only the count is logged, and SkipEmptyG2Scripts
            // is left to the exporter.
            IReadOnlyList<G2Script> scripts = await g2ScriptReader.ReadAllAsync(g2ConnectionString!, cancellationToken).ConfigureAwait(false);
            OperationLog.Add(log, progress, $"Read {scripts.Count} G2 script(s).");
            if (!AddStep(log, progress, g2ScriptExporter.Export(workbenchRoot, scripts, request.SkipEmptyG2Scripts)))
            {
                return Abort(log, progress, "the G2 script export failed.");
            }
        }

        if (isG2Needed && request.IsExportG2ExcelTemplatesEnabled)
        {
            // The reader's messages are logged before Success is checked. When Success is false,
            // the template export is not attempted.
            G2ExcelTemplateReadResult templates = await g2ExcelTemplateReader.ReadAllAsync(g2ConnectionString!, cancellationToken).ConfigureAwait(false);
            OperationLog.AddRange(log, progress, templates.Messages);
            if (!templates.Success || !AddStep(log, progress, g2ExcelTemplateExporter.Export(workbenchRoot, templates.Templates)))
            {
                return Abort(log, progress, "the G2 Excel template export failed.");
            }
        }

        // This runs after all exports. A database not used in this run is written as null: for a
        // G2-only export, G3 is passed as null even if the request held a G3 string.
        ReadOnlyDatabaseConnectionsWriter.Write(
            workbenchRoot,
            request.IsExportG3DataEnabled ? g3ConnectionString : null,
            isG2Needed ? g2ConnectionString : null);
        OperationLog.Add(log, progress, $"Wrote {ReadOnlyDatabaseConnectionsWriter.FileName}.");

        // The settings are written before the extensions; a failure in either gives the same abort
        // reason.
        if (!AddStep(log, progress, WorkbenchVsCodeSettings.Ensure(workbenchRoot))
            || !AddStep(log, progress, WorkbenchVsCodeExtensions.Ensure(workbenchRoot)))
        {
            return Abort(log, progress, "the VS Code workspace files could not be written.");
        }

        string summary = "Export completed.";
        OperationLog.Add(log, progress, summary);

        // The changed-file listing comes after the summary is logged. A failed diff is only
        // logged, and the result still reports success.
        if (hasCustomerRepository)
        {
            string customerScriptsPath = WorkbenchLayout.CustomerScriptsPath(workbenchRoot);
            CustomerScriptRepositoryDiffResult diff = await customerScriptRepositoryDiff
                .GetWorkingTreeChangesAsync(customerScriptsPath, cancellationToken).ConfigureAwait(false);
            if (!diff.Success)
            {
                OperationLog.Add(log, progress, "Could not list the changed files: " + diff.ErrorMessage);
            }
            else
            {
                OperationLog.Add(log, progress, $"{diff.Items.Count} file(s) changed in the customer script repository.");
                // The dialog is awaited, so the result is returned only after it completes.
                await exportChangeDialog.ShowAsync(diff.Items, summary, customerScriptsPath, cancellationToken).ConfigureAwait(true);
            }
        }

        return new ExportResult(true, log);
    }

    /// <summary>
    /// Logs a step's messages and tells whether it succeeded.
    /// </summary>
    private static bool AddStep(List<string> log, IProgress<string>? progress, WorkspaceOperationResult result)
    {
        // A step's messages are logged whether or not it succeeded.
        OperationLog.AddRange(log, progress, result.Messages);
        return result.Success;
    }

    /// <summary>
    /// Prefixes the reason with "Export aborted: " and returns a failed result that carries the
    /// full log. Callers return this value directly, so no later step runs.
    /// </summary>
    private static ExportResult Abort(List<string> log, IProgress<string>? progress, string reason)
    {
        OperationLog.Add(log, progress, "Export aborted: " + reason);
        return new ExportResult(false, log);
    }
}
