/*
 * Loads plugin types from DLL files and turns a chosen plugin into a task that is ready to run.
 * LoadPlugins gathers candidate assemblies from the application folder and from PluginPaths. It
 * adds each type assignable to IPlugin to Plugins, once per name. CreateTask later creates one of
 * those types, creates its task type, fills the common fields and lets the plugin finish the task.
 * All instances share one static set of dependency directories, and when the
 * IgnoreDependencyVersion switch is on an AssemblyResolve handler probes that set for assemblies
 * the runtime could not bind.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Windows;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.ViewModel;
using ZENSANIA.DataTransfer.DTO.Common;
using Clipboard = System.Windows.Clipboard;
using Debug = System.Diagnostics.Debug;

// ReSharper disable RemoveRedundantBraces

namespace ZENSANIA.DatabaseManager.Helper
{
    public class PluginHelper
    {
        /// <summary>
        /// Used only to read the temp path of the configuration selected in the servers grid when a
        /// task is created.
        /// </summary>
        private readonly ViewModelLocator _locator = new();

        /// <summary>
        /// Filled by LoadPlugins, whose duplicate check starts from the names already here, so a
        /// later call adds no plugin whose name is already listed.
        /// </summary>
        public List<EdsPlugin> Plugins { get; set; } = [];

        /// <summary>
        /// Each entry is registered as a dependency directory, and LoadPlugins takes every *.dll
        /// from it, not only EDM-*.dll files.
        /// </summary>
        private List<string> PluginPaths { get; set; } = [];

        /// <summary>
        /// Creates a new task that uses the plugin
        /// </summary>
        /// <param name="edsPlugin">Plugin in which the task will be created</param>
        /// <param name="sqlDatabase">Database where the task's job will be perfomed</param>
        /// <param name="sqlServer">Server where the database is stored</param>
        /// <param name="task">Outputs the task if it was created</param>
        /// <returns>Creation operation result</returns>
        public OperationResult CreateTask(EdsPlugin edsPlugin, SqlDatabase sqlDatabase,
            SQLServerConnection sqlServer, out ICustomTask task)
        {
            try
            {
                // Assigned first so the out parameter is set on each early return below.
                task = null;
                // Create a new instance of the plugin class
                var plugin = (IPlugin)Activator.CreateInstance(edsPlugin.Type);
                if (plugin == null)
                    return new OperationResult(successful: false, shortMessage: "Could not create plugin instance");

                // Create a new instance of the plugin task
                var taskRaw = (ICustomTask)Activator.CreateInstance(plugin.TaskType);
                if (taskRaw == null)
                    return new OperationResult(successful: false, shortMessage: "Could not create job instance");

                // Check if task is serializable - to prevent unhandled exceptions in the following tasks and operations
                if (plugin.TaskType.IsDefined(typeof(SerializableAttribute), false) == false)
                    return new OperationResult(successful: false,
                        shortMessage: $"Plugin task {plugin.TaskType.Name} is not serializable and cannot be created");
                // Set basic task properties
                taskRaw.TaskState = TaskState.Waiting;
                taskRaw.DatabaseName = sqlDatabase.Name;
                taskRaw.CreatingTime = DateTime.Now;
                taskRaw.UserName = WindowsIdentity.GetCurrent()?.Name;
                taskRaw.ServerSetting = sqlServer;
                // Set default values
                taskRaw.TaskDescription = $"Executing custom plugin {plugin.JobName}";
                taskRaw.NotificationType = NotificationType.TrayPopup;
                taskRaw.CreatingTime = DateTime.Now;
                taskRaw.TaskType = TaskType.CustomPlugin;
                taskRaw.TempPath = _locator.ServersGrid.SelectedConfiguration.TemPath;
                // GetType gives the concrete plugin class created from edsPlugin.Type, not the
                // IPlugin interface.
                taskRaw.PluginType = plugin.GetType();
                Debug.WriteLine($"Set plugin type: {taskRaw.PluginType}");

                // Open settings and let the user modify the task
                task = plugin.CreateTask(taskRaw);


                // Task creation aborted
                if (task == null)
                    return new OperationResult(successful: false,
                        shortMessage: "Execution aborted or error in plugin task creation");


                // Reached only when the plugin returned a task, which the caller receives through
                // the out parameter.
                return new OperationResult();
            }
            catch (Exception ex)
            {
                // Any exception, including a failed cast of either created instance, ends in a
                // failed result with task reset to null.
                task = null;
                return new OperationResult(ex);
            }
        }

        /// <summary>
        /// Checked and set under ResolverRegistrationLock, so the AssemblyResolve handler is
        /// attached at most once per process.
        /// </summary>
        private static bool _dependencyResolverRegistered;
        /// <summary>
        /// Used as a concurrent set: keys are normalized directory paths compared
        /// case-insensitively, and the byte values are unused.
        /// </summary>
        private static readonly ConcurrentDictionary<string, byte> DependencyDirectories = new ConcurrentDictionary<string, byte>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Evaluated once on first use, and true only when the app context switch exists and is set
        /// to true.
        /// </summary>
        private static readonly Lazy<bool> IgnoreDependencyVersions = new Lazy<bool>(() =>
            AppContext.TryGetSwitch("ZENSANIA.PluginLoader.IgnoreDependencyVersion", out var enabled) && enabled);
        private static readonly System.Threading.Lock ResolverRegistrationLock = new();

        /// <summary>
        /// Runs before the class is first used, so the application folder and any configured extra
        /// folders are probe locations even before LoadPlugins runs.
        /// </summary>
        static PluginHelper()
        {
            RegisterDependencyDirectory(AppContext.BaseDirectory);

            foreach (var path in GetConfiguredDependencyDirectories())
            {
                RegisterDependencyDirectory(path);
            }
        }

        public void LoadPlugins()
        {
            // Attaches the resolver before any plugin assembly is loaded, so the loads below can
            // already have missing dependencies resolved.
            EnsureAssemblyResolverRegistered(PluginPaths);
            var candidateFiles = new List<string>();
            var candidateLookup = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Case-insensitive, so MyPlugin and myplugin count as one name.
            var loadedPluginNames = new HashSet<string>(Plugins.Select(p => p.Name), StringComparer.OrdinalIgnoreCase);

            // Adds each matching path string once, and a blank or missing directory adds nothing
            // instead of throwing.
            void AddCandidateFiles(string? directory, string searchPattern, ICollection<string> collector, ISet<string> seen)
            {
                if (string.IsNullOrWhiteSpace(directory))
                    return;
                if (!Directory.Exists(directory))
                    return;
                foreach (var candidate in Directory.GetFiles(directory, searchPattern))
                {
                    if (seen.Add(candidate))
                        collector.Add(candidate);
                }
            }

            var baseDirectory = AppContext.BaseDirectory;
            RegisterDependencyDirectory(baseDirectory);
            // Only files named EDM-*.dll are taken from the application folder, while plugin
            // folders contribute every DLL.
            AddCandidateFiles(baseDirectory, "EDM-*.dll", candidateFiles, candidateLookup);

            foreach (var rawPluginPath in PluginPaths)
            {
                RegisterDependencyDirectory(rawPluginPath);
                AddCandidateFiles(rawPluginPath, "*.dll", candidateFiles, candidateLookup);
            }

            foreach (var filePath in candidateFiles)
            {
                try
                {
                    // The plugin file's own folder becomes a probe location, so the resolver can
                    // find DLLs placed next to it.
                    RegisterDependencyDirectory(Path.GetDirectoryName(filePath));
                    // The Where clauses run while ToList enumerates, so loadedPluginNames.Add
                    // keeps only the first type per name. If A.dll and B.dll both define
                    // ReportPlugin, only the type from the file listed earlier is kept.
                    var plugins = Assembly.LoadFile(filePath)
                        .GetTypes()
                        .Where(x => typeof(IPlugin).IsAssignableFrom(x))
                        .Select(x => new EdsPlugin(x.Name, x, filePath))
                        .Where(plugin => loadedPluginNames.Add(plugin.Name))
                        .ToList();

                    if (plugins is { Count: > 0 })
                        Plugins.AddRange(plugins);
                }
                catch (Exception ex)
                {
                    // A failure in one file, such as a type that cannot be loaded, shows an error
                    // dialog, and the loop then moves on to the next file.
                    ThreadingHelper.InvokeIfRequired(() =>
                    {
                        new ExceptionDialog(ex, true, "Could not load plugin from " + new FileInfo(filePath).Name, "Error loading plugin from " + filePath).ShowDialog();
                    });
                }
            }
        }

        /// <summary>
        /// Returns at once unless the version-ignoring switch is on. It checks the flag again
        /// inside the lock so two concurrent callers cannot both attach the handler.
        /// </summary>
        private static void EnsureAssemblyResolverRegistered(IEnumerable<string> pluginPaths)
        {
            if (!IgnoreDependencyVersions.Value)
                return;

            using (ResolverRegistrationLock.EnterScope())
            {
                if (_dependencyResolverRegistered)
                    return;

                foreach (var path in pluginPaths)
                    RegisterDependencyDirectory(path);

                AppDomain.CurrentDomain.AssemblyResolve += ResolveMissingAssembly;
                _dependencyResolverRegistered = true;
            }
        }

        /// <summary>
        /// Reads the semicolon-separated AdditionalDependencyPaths value lazily. For "C:\libs;
        /// %TEMP%\x;;" it yields C:\libs and the expanded temp path, dropping the empty entries.
        /// </summary>
        private static IEnumerable<string> GetConfiguredDependencyDirectories()
        {
            if (AppContext.GetData("ZENSANIA.PluginLoader.AdditionalDependencyPaths") is not string raw ||
                string.IsNullOrWhiteSpace(raw))
                yield break;

            var entries = raw.Split(';', StringSplitOptions.RemoveEmptyEntries);
            foreach (var entry in entries)
            {
                var normalized = Environment.ExpandEnvironmentVariables(entry.Trim());
                if (string.IsNullOrWhiteSpace(normalized))
                    continue;
                yield return normalized;
            }
        }

        /// <summary>
        /// Returns the first existing simpleName.dll across the registered directories, or null.
        /// The dictionary's enumeration order decides which folder wins, and that order is
        /// unspecified.
        /// </summary>
        private static string? LocateAssembly(string simpleName)
        {
            var fileName = simpleName + ".dll";
            foreach (var directory in DependencyDirectories.Keys)
            {
                if (string.IsNullOrWhiteSpace(directory))
                    continue;
                if (!Directory.Exists(directory))
                    continue;
                var candidate = Path.Combine(directory, fileName);
                if (File.Exists(candidate))
                    return candidate;
            }
            return null;
        }

        /// <summary>
        /// Expands environment variables and resolves relative paths against the current directory,
        /// and a path that GetFullPath rejects becomes null instead of an exception.
        /// </summary>
        private static string? NormalizeDirectory(string? path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return null;
            try
            {
                return Path.GetFullPath(Environment.ExpandEnvironmentVariables(path));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// TryAdd ignores a folder already present, so registering the same folder again has no
        /// effect.
        /// </summary>
        private static void RegisterDependencyDirectory(string? path)
        {
            var normalized = NormalizeDirectory(path);
            if (normalized == null)
                return;
            DependencyDirectories.TryAdd(normalized, 0);
        }

        /// <summary>
        /// Returning null leaves the original load failure to the runtime.
        /// </summary>
        private static Assembly? ResolveMissingAssembly(object? sender, ResolveEventArgs args)
        {
            if (!IgnoreDependencyVersions.Value)
                return null;

            if (string.IsNullOrWhiteSpace(args.Name))
                return null;

            var requestedName = new AssemblyName(args.Name).Name;
            if (string.IsNullOrWhiteSpace(requestedName))
                return null;

            // Satellite resource requests are left to the runtime's normal fallback rather than
            // probed as DLLs.
            if (requestedName.EndsWith(".resources", StringComparison.OrdinalIgnoreCase))
                return null;

            // Any loaded assembly with the same simple name is returned whatever its version, so a
            // request for version 2.0 can be met by a loaded 1.0.
            var loaded = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(x => string.Equals(x.GetName().Name, requestedName, StringComparison.OrdinalIgnoreCase));
            if (loaded != null)
                return loaded;

            // The requesting assembly's folder is added before probing, so DLLs next to it become
            // candidates.
            var requesting = args.RequestingAssembly;
            if (requesting?.Location is { Length: > 0 } location)
            {
                var directory = Path.GetDirectoryName(location);
                if (directory != null)
                    RegisterDependencyDirectory(directory);
            }

            var candidatePath = LocateAssembly(requestedName);
            if (candidatePath==null)
                return null;

            // A file that fails to load is treated as not found.
            try
            {
                return Assembly.LoadFrom(candidatePath);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Name is the plugin type's simple name and the key for duplicate checks, and FilePath is
        /// the DLL the type was loaded from.
        /// </summary>
        public record EdsPlugin(string Name, Type Type, string FilePath);
    }
}
