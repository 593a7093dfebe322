namespace ZENSANIA.DatabaseManager.SqlWorker.AppSettings
{
    using System;
    using System.IO;

    using ZENSANIA.DatabaseManager.Contracts.Model;
    using ZENSANIA.SerializeHelper.Model;
    using ZENSANIA.SerializeHelper.Serializers;

    /// <summary>
    /// Migrates a legacy Settings.config (XML) into the new JSON layout managed by
    /// <see cref="ZENSANIA.SerializeHelper.AppSettingsManager.AppSettingsManager{T}"/>.
    ///
    /// Called from the SettingsService constructor before the manager is created: if the
    /// new JSON does not exist but the legacy XML does, the XML is deserialized
    /// using the old deserializer and rewritten as JSON. The legacy file is left
    /// untouched on disk.
    /// </summary>
    public static class LegacySettingsMigrator
    {
        /// <summary>
        /// Performs the legacy-XML-to-JSON migration if the new JSON file is missing.
        /// </summary>
        /// <param name="jsonPath">Final path of the new JSON settings file.</param>
        /// <param name="legacyXmlPath">Path of the legacy Settings.config file. May be <c>null</c> or non-existent if there is nothing to migrate.</param>
        /// <returns><c>true</c> if a migration was performed; <c>false</c> if there was nothing to do.</returns>
        public static bool MigrateIfNeeded(string jsonPath, string legacyXmlPath)
        {
            // A missing JSON path is a caller error and throws, unlike a missing legacy path,
            // which only means there is nothing to migrate.
            if (string.IsNullOrWhiteSpace(jsonPath))
            {
                throw new ArgumentException("JSON path must be provided", nameof(jsonPath));
            }

            // An existing JSON file always wins, which makes the migration one-time: once written,
            // later runs return here.
            if (File.Exists(jsonPath))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(legacyXmlPath) || !File.Exists(legacyXmlPath))
            {
                return false;
            }

            var legacyDirectory = Path.GetDirectoryName(legacyXmlPath);
            var legacyFileName = Path.GetFileName(legacyXmlPath);

            var xmlSerializer = new ZENSANIA.SerializeHelper.Deserializer();
            // The deserializer takes a directory and a file name separately, so the legacy path is
            // split into both.
            var migrated = xmlSerializer.OpenFromXml<Settings>(legacyDirectory, out SerializeHelperReturnParameter deserializeResult, null, legacyFileName, false, null);
            // A null result is treated as a failure even when the deserializer reports success;
            // the inner exception is kept for callers.
            if (!deserializeResult.Successful || migrated == null)
            {
                var reason = deserializeResult.Exception?.Message ?? deserializeResult.Error ?? "Unknown error";
                throw new InvalidOperationException(
                    "Failed to read legacy settings file '" + legacyXmlPath + "': " + reason,
                    deserializeResult.Exception);
            }

            var dir = Path.GetDirectoryName(jsonPath);
            // A bare file name has no directory part, so there is nothing to create and the file
            // goes to the working directory.
            if (!string.IsNullOrWhiteSpace(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // The legacy file is never deleted; only the JSON is written.
            var saveResult = JsonSerializer.SerializeToFile(migrated, jsonPath);
            if (!saveResult.Successful)
            {
                var reason = saveResult.ShortMessage ?? saveResult.DetailedMessage ?? "Unknown error";
                throw new InvalidOperationException(
                    "Failed to write migrated settings to '" + jsonPath + "': " + reason);
            }

            return true;
        }
    }
}
