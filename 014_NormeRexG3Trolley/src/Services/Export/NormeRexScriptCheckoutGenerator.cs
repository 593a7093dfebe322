/*
 * Generates external-debug script files by starting a scripting host in-process. It checks for the
 * script compiler, builds a container for the given database, opens a scope for the chosen user,
 * and asks the resolved scripting service for files. The container lives only for this one call.
 */
using Autofac;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.NormeRex.Business.Contracts.Services;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using NormeRex.G3.Trolley.Hosting;
using NormeRex.G3.Trolley.Services.Database;

namespace NormeRex.G3.Trolley.Services.Export;

public sealed class NormeRexScriptCheckoutGenerator : INormeRexScriptCheckoutGenerator
{
    public Result<ScriptCheckoutFiles> GenerateExternalDebugFiles(
        string connectionString,
        G3User selectedUser,
        string normeRexExecutablePath,
        string architecture)
    {
        ILifetimeScope? rootScope = null;
        try
        {
            NormeRexScriptingHost.EnsureScriptCompilerPresent();
            rootScope = NormeRexHostBootstrap.BuildContainer();
            NormeRexHostBootstrap.ConfigureDatabase(connectionString, normeRexExecutablePath);
            using var scope = rootScope.BeginLifetimeScope();
            // The user is attached to the scope before anything is resolved from it.
            NormeRexHostBootstrap.SetCurrentUser(scope, selectedUser);
            var scriptingService = NormeRexHostBootstrap.ResolveScriptingService(scope);
            NormeRexScriptingHost.EnsureDynamicEntitiesReady(scope);
            var hostPath = Path.GetFullPath(normeRexExecutablePath);
            return scriptingService.GenerateExternalDebugFiles(architecture, hostPath);
        }
        finally
        {
            // The inner scope is disposed by its using declaration, and the root container here
            // even when a step throws.
            rootScope?.Dispose();
        }
    }
}
