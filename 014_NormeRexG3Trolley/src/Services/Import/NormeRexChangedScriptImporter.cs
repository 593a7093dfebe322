/*
 * Saves changed scripts through NormeRex using a dependency container built for this one call. The
 * container is built, the database configured, then a scope with the selected user is opened, and
 * the scripting service is resolved from it. The scope is disposed when the try block ends, before
 * the finally block disposes the container. If BuildContainer itself throws, there is nothing to
 * dispose.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.NormeRex.Business.Contracts.Services;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using NormeRex.G3.Trolley.Hosting;
using NormeRex.G3.Trolley.Services.Database;

namespace NormeRex.G3.Trolley.Services.Import;

public sealed class NormeRexChangedScriptImporter : INormeRexChangedScriptImporter
{
    public Result<ImportChangedScriptsResult> ImportChangedScripts(
        string connectionString,
        G3User selectedUser,
        string normeRexExecutablePath,
        IReadOnlyList<ScriptCheckoutFile> checkoutFiles,
        bool saveChangedScripts = true)
    {
        var container = NormeRexHostBootstrap.BuildContainer();
        try
        {
            NormeRexHostBootstrap.ConfigureDatabase(connectionString, normeRexExecutablePath);
            using var scope = container.BeginLifetimeScope();
            NormeRexHostBootstrap.SetCurrentUser(scope, selectedUser);

            var service = NormeRexHostBootstrap.ResolveScriptingService(scope);
            // ToList copies the read-only list into the List form the service call takes.
            return service.ImportChangedExternalDebugFiles(checkoutFiles.ToList(), saveChangedScripts);
        }
        finally
        {
            container.Dispose();
        }
    }
}
