/*
 * Checks that scripts can be compiled before they are generated. EnsureScriptCompilerPresent looks
 * for the compiler's dll, runtimeconfig and deps files beside the business-layer assembly.
 * EnsureDynamicEntitiesReady builds the DynamicEntities assembly from the configured database and
 * turns either failure signal into an InvalidOperationException.
 */
using Autofac;
using ZENSANIA.NormeRex.Business.Contracts.Services;
using ZENSANIA.NormeRex.Common.CommonTypes.Interfaces;
using ZENSANIA.NormeRex.Common.CommonTypes.Settings;
using ZENSANIA.NormeRex.Server.BusinessLayer;

namespace NormeRex.G3.Trolley.Hosting;

internal static class NormeRexScriptingHost
{
    public static void EnsureScriptCompilerPresent()
    {
        // Falls back to the app base directory when no directory can be taken from the assembly's
        // location.
        string? buildOutputPath = Path.GetDirectoryName(typeof(BusinessLayerContainerModule).Assembly.Location)
            ?? AppContext.BaseDirectory;
        string compilerDllPath = Path.Combine(buildOutputPath, "ZENSANIA.NormeRex.Server.ScriptCompiler.dll");
        string compilerRuntimeConfigPath = Path.Combine(buildOutputPath, "ZENSANIA.NormeRex.Server.ScriptCompiler.runtimeconfig.json");
        string compilerDepsPath = Path.Combine(buildOutputPath, "ZENSANIA.NormeRex.Server.ScriptCompiler.deps.json");
        // All three files must exist. The runtimeconfig and deps files are what .NET needs to
        // start the dll as its own app.
        if (File.Exists(compilerDllPath) && File.Exists(compilerRuntimeConfigPath) && File.Exists(compilerDepsPath))
            return;

        throw new InvalidOperationException(
            "The NormeRex script compiler is not installed next to Trolley, so DynamicEntities cannot be compiled.");
    }

    public static void EnsureDynamicEntitiesReady(ILifetimeScope scope)
    {
        IStartupService startupService = scope.Resolve<IStartupService>();
        // Uses the connection string that ConfigureDatabase stored in StaticData, so that call
        // must come first. Otherwise the startup service gets whatever StaticData held before.
        startupService.ChangeConnectionString(StaticData.ConnectionString);

        IDynamicEntitiesService dynamicEntitiesService = scope.Resolve<IDynamicEntitiesService>();
        // Called for its side effect of creating the assembly; the returned instance is discarded.
        // The two checks below read the outcome.
        dynamicEntitiesService.GetDynamicEntityInstance();

        if (dynamicEntitiesService.ErrorCreatingDynamicEntities)
            throw new InvalidOperationException("Could not create the DynamicEntities assembly from the G3 database schema.");

        if (dynamicEntitiesService.GetDynamicEntityAssembly() == null)
            throw new InvalidOperationException("The DynamicEntities assembly is not available. G3 script checkout cannot be generated.");
    }
}
