using System.IO;
using System.Reflection;
using ZENSANIA.DatabaseManager.SqlWorker.AppSettings;
using ZENSANIA.DatabaseManager.Contracts.Model;

namespace ZENSANIA.DatabaseManager.Helper
{
    /// <summary>
    /// Process-wide access to the settings, the template repository and the plugin helper.
    /// </summary>
    public static class StaticAppSettings
    {
    // AppVersion of the configuration file format
    [System.Xml.Serialization.XmlIgnore]
    public static int AppVersion => 7;

        // Application settings service and current settings
        public static ISettingsService? SettingsService { get; set; }

        /// <summary>
        /// Reads give null and writes are ignored until SettingsService is assigned.
        /// </summary>
        public static Settings? Settings
        {
            get => SettingsService?.Current;
            set => SettingsService?.Replace(value!);
        }

        public static string ApplicationTitle => "ZENSANIA Database Manager " + Assembly.GetExecutingAssembly()?.GetName()?.Version?.ToString(3);

        public static Guid? TempSelectedServer { get; set; }


        static StaticAppSettings()
        {
            // Get the path to the app data folder
            var path = "LocalAppData";
            var entry = Environment.GetEnvironmentVariable(path);
            Path.Combine(entry ?? string.Empty);
        }

        public static void SaveSettings()
        {
            SettingsService?.Save();
        }

        /// <summary>
        /// Under the roaming application data folder; the templates file lives there too.
        /// </summary>
        public static string AppSettingsFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZENSANIA", "ZensaniaDatabaseManager");

        public static string ScriptTemplatesFilePath => Path.Combine(AppSettingsFolder, "script_templates.json");

        private static ScriptTemplateRepository? _scriptTemplateRepository;

        /// <summary>
        /// Created lazily on first access; this check is not thread-safe, so concurrent first calls
        /// may build two instances.
        /// </summary>
        public static ScriptTemplateRepository ScriptTemplateRepository => _scriptTemplateRepository ??= new ScriptTemplateRepository(ScriptTemplatesFilePath);

        /// <summary>
        /// Service for managing plugins.
        /// </summary>
        public static PluginHelper? PluginHelper { get; set; }

        /// <summary>
        /// Update checks against the feed named by the environment variable ZENSANIA_DATABASEMANAGER_UPDATEFEED
        /// (a folder or web address); without it every check reports that no feed is configured.
        /// </summary>
        public static VelopackUpdateHelper VelopackUpdateHelper { get; set; } =
            new(Environment.GetEnvironmentVariable("ZENSANIA_DATABASEMANAGER_UPDATEFEED") ?? string.Empty);
    }
}
