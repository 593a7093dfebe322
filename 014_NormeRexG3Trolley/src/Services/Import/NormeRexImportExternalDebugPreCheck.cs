/*
 * Builds the import preview by asking NormeRex to pre-check the checkout files and merging its
 * check results into the diff items. The compiler check runs first, then a fresh container,
 * database configuration and user scope, then a dynamic-entities check before the scripting
 * service is resolved. Every failure path, whether a failed service result or any thrown
 * exception, becomes an unsuccessful result with an empty item list and a message starting "Import
 * aborted:". ImportService logs that message as it is.
 */
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using ZENSANIA.NormeRex.Common.DataTransferObjects.Parameters;
using NormeRex.G3.Trolley.Hosting;
using NormeRex.G3.Trolley.Services.Database;

namespace NormeRex.G3.Trolley.Services.Import;

public sealed class NormeRexImportExternalDebugPreCheck : IImportExternalDebugPreCheck
{
    public ImportPreviewBuildResult BuildPreview(
        string connectionString,
        G3User selectedUser,
        string normeRexExecutablePath,
        IReadOnlyList<ImportPreviewItem> diffItems,
        IReadOnlyList<ScriptCheckoutFile> checkoutFiles,
        string customerScriptsCheckoutPath)
    {
        // Declared outside the try so the finally block disposes it only if BuildContainer
        // succeeded.
        Autofac.IContainer? container = null;
        try
        {
            NormeRexScriptingHost.EnsureScriptCompilerPresent();
            container = NormeRexHostBootstrap.BuildContainer();
            NormeRexHostBootstrap.ConfigureDatabase(connectionString, normeRexExecutablePath);
            using var scope = container.BeginLifetimeScope();
            NormeRexHostBootstrap.SetCurrentUser(scope, selectedUser);
            NormeRexScriptingHost.EnsureDynamicEntitiesReady(scope);

            var service = NormeRexHostBootstrap.ResolveScriptingService(scope);
            var checkResults = service.PreCheckExternalDebugFiles(checkoutFiles.ToList(), true);

            if (!checkResults.Successful)
            {
                string message = checkResults.ShortMessage ?? checkResults.DetailedMessage ?? "Pre-check failed.";
                return new ImportPreviewBuildResult(false, [], "Import aborted: " + message);
            }

            // A successful call with no value still merges, leaving the diff items without check
            // results.
            List<CheckResult> results = checkResults.Value ?? [];
            IReadOnlyList<ImportPreviewItem> merged = ImportCheckResultMapper.Merge(diffItems, results, customerScriptsCheckoutPath);
            return new ImportPreviewBuildResult(true, merged, null);
        }
        catch (Exception ex)
        {
            return new ImportPreviewBuildResult(false, [], "Import aborted: " + ex.Message);
        }
        finally
        {
            container?.Dispose();
        }
    }
}
