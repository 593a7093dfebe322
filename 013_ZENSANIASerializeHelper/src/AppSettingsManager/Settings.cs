/*
 * Holds per-type options for an appsettings manager and derives the on-disk names from them.
 * ResolveSettingsPath joins the settings directory with ResolveFileName, which falls back to the
 * settings type's name and adds an extension chosen by Format only when the name has none.
 * ResolveBackupDirectory takes that resolved file name and returns null when backups are off,
 * otherwise the explicit backup directory or a folder named after the file. Only the settings
 * directory is fixed at construction, so the resolved names follow whatever the other options hold
 * at the moment of the call.
 */
using System;
using System.Globalization;
using System.IO;
using ZENSANIA.SerializeHelper.Model;

namespace ZENSANIA.SerializeHelper.AppSettingsManager
{
    /// <summary>
    /// Supported on-disk serialization formats for appsettings.
    /// </summary>
    public enum SettingsSerializationFormat
    {
        Json = 10,
        Xml = 20,
        BinaryMessagePack = 30,
    }

    public sealed class AppSettingsManagerOptions<T>
        where T : class
    {
        public string SettingsDirectory { get; }

        public string? FileName { get; set; }

        public SettingsSerializationFormat Format { get; set; } = SettingsSerializationFormat.Json;

        public BinarySerializeMethod BinarySerializeMethod { get; set; } = BinarySerializeMethod.MessagePackLz4;

        public bool AutoLoadEnabled { get; set; } = true;

        public bool AutoSaveEnabled { get; set; } = true;

        public bool ObserveCollectionChanges { get; set; } = false;

        public bool BackupsEnabled { get; set; }

        public string? BackupDirectory { get; set; }

        public int BackupRetention { get; set; } = 25;

        public Func<T>? CreateDefault { get; set; }

        public Func<System.Threading.CancellationToken, System.Threading.Tasks.Task<T>>? CreateDefaultAsync { get; set; }

        public AppSettingsManagerOptions(string settingsDirectory)
        {
            // Null, empty or whitespace-only input throws, so SettingsDirectory is never blank
            // after construction.
            if (string.IsNullOrWhiteSpace(settingsDirectory))
            {
                throw new ArgumentException("Settings directory must be provided", nameof(settingsDirectory));
            }

            SettingsDirectory = settingsDirectory;
        }

        internal string ResolveBackupDirectory(string resolvedFileName)
        {
            if (!BackupsEnabled)
            {
                return null;
            }

            if (!string.IsNullOrWhiteSpace(BackupDirectory))
            {
                return BackupDirectory!;
            }

            // Example: a resolved name "AppConfig.json" gives base "AppConfig" and the folder
            // "AppConfig-Backups" inside SettingsDirectory; the invariant culture keeps the name
            // the same on every machine.
            var baseName = Path.GetFileNameWithoutExtension(resolvedFileName);
            var directoryName = string.Format(CultureInfo.InvariantCulture, "{0}-Backups", baseName);

            return Path.Combine(SettingsDirectory, directoryName);
        }

        internal string ResolveFileName()
        {
            // With FileName unset, T named AppConfig and Format Json, the result is
            // "AppConfig.json"; a supplied name is trimmed before its extension is checked.
            var resolved = string.IsNullOrWhiteSpace(FileName)
                ? typeof(T).Name
                : FileName!.Trim();

            return EnsureExtension(resolved, Format);
        }

        internal string ResolveSettingsPath()
        {
            var fileName = ResolveFileName();
            return Path.Combine(SettingsDirectory, fileName);
        }

        private static string EnsureExtension(string fileName, SettingsSerializationFormat format)
        {
            var extension = Path.GetExtension(fileName);
            // An existing extension always wins, so "app.config" stays unchanged even when Format
            // is Xml.
            if (!string.IsNullOrWhiteSpace(extension))
            {
                return fileName;
            }

            return fileName + GetDefaultExtension(format);
        }

        private static string GetDefaultExtension(SettingsSerializationFormat format)
        {
            switch (format)
            {
                case SettingsSerializationFormat.Json:
                    return ".json";
                case SettingsSerializationFormat.Xml:
                    return ".xml";
                case SettingsSerializationFormat.BinaryMessagePack:
                    return ".bin";
                default:
                    // Reached only for a value cast to the enum that matches none of its three
                    // members.
                    throw new ArgumentOutOfRangeException(nameof(format), format, "Unsupported serialization format");
            }
        }
    }
}
