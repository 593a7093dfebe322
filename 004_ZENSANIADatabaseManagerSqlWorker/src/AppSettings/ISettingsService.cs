using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.SerializeHelper.Model;

namespace ZENSANIA.DatabaseManager.SqlWorker.AppSettings
{
    /// <summary>
    /// Settings operations exposed to workers and UI layers.
    /// </summary>
    public interface ISettingsService
    {
        /* ---------- properties ---------- */
        Settings Current { get; }

        /// <summary>
        /// Gets whether the last settings load migrated legacy settings.
        /// </summary>
        bool LegacyMigrationPerformed { get; }

        /// <summary>
        /// Gets the error raised by the last legacy settings migration, if any.
        /// </summary>
        System.Exception LegacyMigrationError { get; }

        /* ---------- events ---------- */
        event System.EventHandler<ZENSANIA.SerializeHelper.AppSettingsManager.AppSettingsErrorEventArgs> SettingsError;

        /* ---------- API ---------- */
        Result<Settings> Load();
        /// <summary>
        /// Save and Export return only success or failure; Load, Replace, RestoreBackup and Import
        /// return the resulting settings instance.
        /// </summary>
        Result Save();

        /// <summary>
        /// Replaces the current settings with the supplied ones.
        /// </summary>
        /// <param name="settings">The replacement settings.</param>
        /// <returns>The resulting settings instance.</returns>
        Result<Settings> Replace(Settings settings);

        Result<SettingsBackupFile[]> GetBackups();

        /// <summary>
        /// Restores the settings from a backup file.
        /// </summary>
        /// <param name="backupFile">The backup file to restore.</param>
        /// <returns>The resulting settings instance.</returns>
        Result<Settings> RestoreBackup(SettingsBackupFile backupFile);

        /// <summary>
        /// Export writes the current settings to filePath; Import reads them back from a path and
        /// yields the settings now in effect.
        /// </summary>
        Result Export(string filePath);
        Result<Settings> Import(string filePath);
    }
}
