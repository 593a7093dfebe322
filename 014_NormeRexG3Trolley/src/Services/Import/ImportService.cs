/*
 * Imports edited customer scripts from a workbench checkout into a G3 database and returns a
 * success flag with the log lines it gathered. RunImportAsync passes a fixed chain of gates:
 * executable path, database check, user presence, clean git state, reading the checkout and
 * building a preview. A failing gate logs a reason and returns failure before anything is saved.
 * The user then picks files in a preview dialog, and only those files reach the importer that
 * saves changed scripts. TryWriteMergedCheckoutIndex then merges the importer's updated index into
 * scripts.index.json on disk; a failure there is logged, but the import still counts as
 * successful.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.NormeRex.Business.Contracts.Services;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using NormeRex.G3.Trolley.Services.Database;
using NormeRex.G3.Trolley.Services.Git;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Import;

/// <summary>
/// Keeps no state besides the injected collaborators, so each RunImportAsync call has its own log
/// list.
/// </summary>
public sealed class ImportService(
    IDatabaseConnectionService databaseConnectionService,
    ICheckoutFileReader checkoutFileReader,
    INormeRexChangedScriptImporter changedScriptImporter,
    ICustomerScriptRepositoryGitGuard customerScriptRepositoryGitGuard,
    ImportPreviewBuilder importPreviewBuilder,
    IImportPreviewDialog importPreviewDialog) : IImportService
{
    public async Task<ImportResult> RunImportAsync(
        ImportRequest request,
        IProgress<string>? progress = null,
        CancellationToken cancellationToken = default)
    {
        // The same list is echoed to progress by OperationLog and handed back in every
        // ImportResult, so early aborts still return their partial log.
        List<string> log = [];
        OperationLog.Add(log, progress, "Starting import.");

        // Checked first because the preview builder and importer both receive this path.
        if (string.IsNullOrWhiteSpace(request.NormeRexExecutablePath) || !File.Exists(request.NormeRexExecutablePath))
        {
            OperationLog.Add(log, progress, "Import aborted: NormeRex executable path is missing or invalid.");
            return new ImportResult(false, log);
        }

        // Normalized once, and this one string is used for the check, the preview and the import,
        // so all three work on the same database.
        string g3ConnectionString = ConnectionStringHelper.NormalizePastedText(request.G3DatabaseConnectionString);

        DatabaseConnectionCheckResult g3Check = await databaseConnectionService.CheckG3Async(g3ConnectionString, cancellationToken).ConfigureAwait(false);
        OperationLog.Add(log, progress, g3Check.Message);

        if (!g3Check.IsValidG3Database)
        {
            // IsConnected picks the reason: reachable but not a valid G3 database, or not
            // reachable at all.
            OperationLog.Add(log, progress, g3Check.IsConnected
                ? "Import aborted: the database is not a valid G3 NormeRex database."
                : "Import aborted: G3 database connection failed.");
            return new ImportResult(false, log);
        }

        // An empty user list skips this check; with users 3 and 7 present, a selected UserId of 5
        // aborts here.
        if (g3Check.Users.Count > 0 && !g3Check.Users.Any(user => user.UserId == request.SelectedG3User.UserId))
        {
            OperationLog.Add(log, progress, "Import aborted: selected NormeRex user is not present in the database.");
            return new ImportResult(false, log);
        }

        string customerScriptsPath = WorkbenchLayout.CustomerScriptsPath(request.WorkbenchRepositoryPath);

        // Guard messages are logged whether or not the check passes, before any checkout file is
        // read.
        WorkspaceOperationResult gitCheck = await customerScriptRepositoryGitGuard.AssertNoPendingWorkForImportAsync(customerScriptsPath, "the customer script repository", cancellationToken).ConfigureAwait(false);
        OperationLog.AddRange(log, progress, gitCheck.Messages);
        if (!gitCheck.Success)
        {
            OperationLog.Add(log, progress, "Import aborted: customer script repository has pending git changes.");
            return new ImportResult(false, log);
        }

        // Reads from the workbench root, while the git guard and preview use the CustomerScripts
        // subfolder.
        CheckoutFileReadResult readResult = checkoutFileReader.Read(request.WorkbenchRepositoryPath);
        if (!readResult.Success)
        {
            OperationLog.Add(log, progress, readResult.ErrorMessage ?? "Import aborted: could not read CustomerScripts.");
            return new ImportResult(false, log);
        }

        OperationLog.Add(log, progress, $"Loaded {readResult.Files.Count} checkout file(s) from CustomerScripts.");

        // The preview covers every file read; narrowing to the user's choice happens only after
        // the dialog.
        ImportPreviewBuildResult preCheckResult = importPreviewBuilder.Build(
            g3ConnectionString,
            request.SelectedG3User,
            request.NormeRexExecutablePath,
            readResult.Files,
            customerScriptsPath);

        if (!preCheckResult.Success)
        {
            OperationLog.Add(log, progress, preCheckResult.ErrorMessage ?? "Import aborted: pre-check failed.");
            return new ImportResult(false, log);
        }

        IReadOnlyList<ImportPreviewItem> previewItems = preCheckResult.Items;
        // ConfigureAwait(true) resumes on the captured context, if there is one, after the dialog
        // closes, so the rest of the import runs there.
        IReadOnlyList<string>? selectedRelativePaths = await importPreviewDialog.ShowAsync(
                previewItems,
                customerScriptsPath,
                cancellationToken)
            .ConfigureAwait(true);

        // A null result is a cancelled dialog and is reported as failure.
        if (selectedRelativePaths is null)
        {
            OperationLog.Add(log, progress, "Import cancelled.");
            return new ImportResult(false, log);
        }

        // An empty selection is not an error: the run succeeds with nothing saved.
        if (selectedRelativePaths.Count == 0)
        {
            OperationLog.Add(log, progress, "Import completed: no files were selected for import.");
            return new ImportResult(true, log);
        }

        // Only steps from here on are wrapped; exceptions from the earlier gates propagate to the
        // caller.
        try
        {
            // The importer gets just the selected files, while the full readResult.Files list is
            // kept for the index merge below.
            IReadOnlyList<ScriptCheckoutFile> filteredCheckoutFiles =
                ImportCheckoutFileFilter.Filter(readResult.Files, selectedRelativePaths);

            // The final true is the saveChangedScripts argument, so changes are written rather
            // than only detected.
            Result<ImportChangedScriptsResult> importResult = changedScriptImporter.ImportChangedScripts(
                g3ConnectionString,
                request.SelectedG3User,
                request.NormeRexExecutablePath,
                filteredCheckoutFiles,
                true);

            if (!importResult.Successful)
            {
                // Prefers the short message, then the detailed one, then a fixed text.
                string message = importResult.ShortMessage ?? importResult.DetailedMessage ?? "Unknown error.";
                OperationLog.Add(log, progress, "Import aborted: could not save changed scripts to the database: " + message);
                return new ImportResult(false, log);
            }

            ImportChangedScriptsResult? importValue = importResult.Value;
            // A missing result value is treated as no changed scripts.
            List<ZENSANIA.NormeRex.Common.DataTransferObjects.CustomScripts.CustomScriptDto> changedScripts =
                importValue?.ChangedScripts ?? [];

            // The index file is excluded from the count. For example, selecting scripts.index.json
            // plus two documentation paths gives a count of 2.
            int documentationFileCount = filteredCheckoutFiles.Count(file =>
                !string.Equals(file.RelativePath, "scripts.index.json", StringComparison.OrdinalIgnoreCase) &&
                CheckoutDocumentationPath.IsDocumentationPath(file.RelativePath));

            if (changedScripts.Count == 0 && documentationFileCount == 0)
            {
                OperationLog.Add(log, progress, "No script changes detected relative to the export index.");
            }
            else
            {
                if (changedScripts.Count > 0)
                {
                    OperationLog.Add(log, progress, $"Saved {changedScripts.Count} changed script(s) to the G3 database:");
                    foreach (var script in changedScripts)
                    {
                        OperationLog.Add(log, progress, $"  - {script.Type}/{script.Name}");
                    }
                }

                if (documentationFileCount > 0)
                {
                    OperationLog.Add(log, progress, $"Imported {documentationFileCount} script documentation file(s) to the G3 database.");
                }
            }

            // True means the index could not be updated; the scripts are already saved, so the
            // result is still success, with a warning.
            if (TryWriteMergedCheckoutIndex(
                customerScriptsPath,
                readResult.Files,
                filteredCheckoutFiles,
                importValue?.UpdatedScriptIndexJson,
                log,
                progress))
            {
                OperationLog.Add(log, progress, "Scripts were saved to the database, but scripts.index.json could not be updated. The next import may still show the same changes.");
                return new ImportResult(true, log);
            }

            OperationLog.Add(log, progress, "Import completed successfully.");
            return new ImportResult(true, log);
        }
        catch (Exception ex)
        {
            // Any exception from filtering, importing or the index update ends the run as a
            // failure, with its message logged.
            OperationLog.Add(log, progress, "Import aborted: " + ex.Message);
            return new ImportResult(false, log);
        }
    }

    /// <summary>
    /// Returns true only when the index update failed. It returns false when there is nothing to
    /// write or the merged file was written. The caller relies on this inverted meaning.
    /// </summary>
    private static bool TryWriteMergedCheckoutIndex(
        string customerScriptsPath,
        IReadOnlyList<ScriptCheckoutFile> onDiskCheckoutFiles,
        IReadOnlyList<ScriptCheckoutFile> filteredCheckoutFiles,
        byte[]? updatedIndexJson,
        List<string> log,
        IProgress<string>? progress)
    {
        // With no updated index from the importer, nothing is written and no message is logged.
        if (updatedIndexJson is null || updatedIndexJson.Length == 0)
        {
            return false;
        }

        string indexPath = Path.Combine(customerScriptsPath, "scripts.index.json");

        try
        {
            ScriptCheckoutFile? diskIndexFile = onDiskCheckoutFiles.FirstOrDefault(file =>
                string.Equals(file.RelativePath, "scripts.index.json", StringComparison.OrdinalIgnoreCase));

            // A missing or empty on-disk index counts as a failure, but logs nothing here; the
            // caller's warning covers it.
            if (diskIndexFile?.Content is not { Length: > 0 })
            {
                return true;
            }

            ScriptCheckoutIndex onDiskIndex = ScriptCheckoutIndex.Read(diskIndexFile.Content);

            ScriptCheckoutIndex submittedIndex = ScriptCheckoutIndexMerge.ReadSubmittedIndex(filteredCheckoutFiles);
            // Combines three views: the index on disk, the index inside the submitted files, and
            // the importer's updated index.
            ScriptCheckoutIndex mergedIndex = ScriptCheckoutIndexMerge.Merge(onDiskIndex, submittedIndex, ScriptCheckoutIndex.Read(updatedIndexJson));
            ScriptCheckoutIndexMerge.WriteToFile(mergedIndex, indexPath);
            OperationLog.Add(log, progress, "Updated scripts.index.json with imported checkout hashes.");
            return false;
        }
        catch (Exception ex)
        {
            // Read, merge or write errors are logged and reported as a failed update instead of
            // being thrown.
            OperationLog.Add(log, progress, "Could not update scripts.index.json: " + ex.Message);
            return true;
        }
    }
}
