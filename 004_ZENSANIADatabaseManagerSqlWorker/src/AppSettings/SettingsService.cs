namespace ZENSANIA.DatabaseManager.SqlWorker.AppSettings
{
    using System;
    using System.IO;
    using System.Threading.Tasks;

    using ZENSANIA.DatabaseManager.Contracts.Model;
    using ZENSANIA.DataTransfer.DTO.Common;
    using ZENSANIA.SerializeHelper.AppSettingsManager;
    using ZENSANIA.SerializeHelper.Model;
    using ZENSANIA.SerializeHelper.Serializers;

    /// <summary>
    /// Public-facing settings service for ZENSANIA.DatabaseManager. Thin opinionated wrapper
    /// around <see cref="AppSettingsManager{TSettings}"/> that:
    ///
    /// <list type="bullet">
    ///   <item><description>Uses the new JSON-based settings file at <c>{settingsDirectory}/Settings.json</c>.</description></item>
    ///   <item><description>Performs a one-shot upgrade migration from the legacy
    ///                       <c>Settings.config</c> (XML) file on construction when the new JSON does not yet exist.</description></item>
    ///   <item><description>Exposes a small API that fits DatabaseManager's call sites without leaking
    ///                       AppSettingsManager types into them (still allows GetBackups / RestoreBackup for the UI).</description></item>
    /// </list>
    /// </summary>
    public sealed class SettingsService : ISettingsService, IDisposable
    {
        private readonly AppSettingsManager<Settings> _manager;
        private bool _disposed;

        /// <summary>
        /// Initializes a new <see cref="SettingsService"/>.
        /// </summary>
        /// <param name="settingsDirectory">Directory containing the settings file (and any rollback backups).</param>
        /// <param name="legacyXmlFileName">File name of the legacy XML settings file written by older versions (defaults to <c>Settings.config</c>). Used only during migration.</param>
        /// <param name="fileName">File name (without extension) to write the new settings to (defaults to <c>Settings</c>).</param>
        public SettingsService(string settingsDirectory, string legacyXmlFileName = "Settings.config", string fileName = "Settings")
        {
            if (string.IsNullOrWhiteSpace(settingsDirectory))
            {
                throw new ArgumentException("Settings directory must be provided", nameof(settingsDirectory));
            }

            var jsonPath = Path.Combine(settingsDirectory, fileName + ".json");
            var legacyXmlPath = string.IsNullOrWhiteSpace(legacyXmlFileName)
                ? null
                : Path.Combine(settingsDirectory, legacyXmlFileName);

            // Migration errors are kept, not thrown, so the manager below is still built and
            // starts from defaults.
            this.LegacyMigrationPerformed = false;
            try
            {
                this.LegacyMigrationPerformed = LegacySettingsMigrator.MigrateIfNeeded(jsonPath, legacyXmlPath);
            }
            catch (Exception migrationError)
            {
                // Keep the error for callers and carry on with a fresh default instead of crashing
                // the whole host on a corrupt legacy XML.
                this.LegacyMigrationError = migrationError;
            }

            _manager = new AppSettingsManager<Settings>(
                settingsDirectory,
                SettingsSerializationFormat.Json,
                fileName,
                options =>
                {
                    // Auto-load is off, so nothing is read until Load is called; Current stays
                    // unset until then.
                    options.AutoLoadEnabled = false;
                    options.AutoSaveEnabled = true;
                    options.CreateDefault = () => new Settings();
                    options.BackupsEnabled = true;
                    options.BackupDirectory = Path.Combine(settingsDirectory, "SettingsBackup");
                    // Keeps up to 25 backups in the SettingsBackup subfolder.
                    options.BackupRetention = 25;
                });

            // Manager errors are forwarded as this service's own SettingsError; Dispose
            // unsubscribes again.
            _manager.SettingsError += this.OnManagerSettingsError;
        }

        /// <inheritdoc/>
        public event EventHandler<AppSettingsErrorEventArgs> SettingsError;

        /// <inheritdoc/>
        public Settings Current => _manager.Current;

        /// <summary>
        /// True if construction performed a one-shot upgrade migration from the legacy
        /// XML file (Settings.config) to the new JSON file (Settings.json).
        /// </summary>
        public bool LegacyMigrationPerformed { get; private set; }

        /// <summary>
        /// Non-null if the legacy migration was attempted but failed.
        /// </summary>
        public Exception LegacyMigrationError { get; private set; }

        /// <inheritdoc/>
        public Result<Settings> Load()
        {
            // The async load runs on a pool thread and is waited on there, so a UI synchronization
            // context cannot deadlock the blocking wait.
            var result = Task.Run(() => _manager.Load()).GetAwaiter().GetResult();

            // After a migration, the loaded settings are saved once through the manager, which can
            // also create a backup of the migrated file.
            if (this.LegacyMigrationPerformed && result.Successful && _manager.Current != null)
            {
                Task.Run(() => _manager.Save()).GetAwaiter().GetResult();
            }

            return result;
        }

        /// <inheritdoc/>
        public Result Save()
        {
            return _manager.Save();
        }

        /// <inheritdoc/>
        public Result<Settings> Replace(Settings settings)
        {
            if (settings is null)
            {
                return new Error<Settings>("Settings instance must be provided");
            }

            // Written straight to the manager's file path and then reloaded, so Current reflects
            // exactly what was saved; if the write fails, Current is left unchanged.
            var saveResult = JsonSerializer.SerializeToFile(settings, _manager.SettingsFilePath);
            if (!saveResult.Successful)
            {
                return new Error<Settings>(saveResult);
            }

            return Task.Run(() => _manager.Load()).GetAwaiter().GetResult();
        }

        /// <inheritdoc/>
        public Result<SettingsBackupFile[]> GetBackups()
        {
            return _manager.GetBackupFiles();
        }

        /// <inheritdoc/>
        public Result<Settings> RestoreBackup(SettingsBackupFile backupFile)
        {
            if (backupFile is null)
            {
                return new Error<Settings>("Backup file must be provided");
            }

            // Blocks on a pool thread in the same way as Load.
            return Task.Run(() => _manager.RestoreBackup(backupFile)).GetAwaiter().GetResult();
        }

        /// <inheritdoc/>
        public Result Export(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return new Error("Export path must be provided");
            }

            // Export needs Current, which exists only after a successful Load, Replace or
            // RestoreBackup.
            if (Current is null)
            {
                return new Error("No settings are loaded");
            }

            return JsonSerializer.SerializeToFile(Current, filePath);
        }

        /// <inheritdoc/>
        public Result<Settings> Import(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return new Error<Settings>("Import path must be provided");
            }

            if (!File.Exists(filePath))
            {
                return new Error<Settings>($"Import file does not exist ({filePath})");
            }

            // Try JSON deserialization first; if it fails, try the legacy XML format for
            // a seamless import of old exports too.
            var jsonResult = JsonSerializer.Deserialize<Settings>(filePath);
            Settings imported;
            if (jsonResult.Successful && jsonResult.Value is not null)
            {
                imported = jsonResult.Value;
            }
            else
            {
                // The XML result is used without checking its Successful flag; a null Value is
                // caught by the check below.
                var xmlResult = XmlSerializer.Deserialize<Settings>(filePath);
                imported = xmlResult.Value;
            }

            if (imported is null)
            {
                return new Error<Settings>("Could not read settings from the supplied file");
            }

            // Imported settings replace the file on disk and are reloaded, so an import is
            // persisted at once.
            return Replace(imported);
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Safe to call more than once; only the first call unsubscribes and disposes the
            // manager.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _manager.SettingsError -= this.OnManagerSettingsError;
            _manager.Dispose();
        }

        private void OnManagerSettingsError(object sender, AppSettingsErrorEventArgs e)
        {
            this.SettingsError?.Invoke(this, e);
        }
    }
}
