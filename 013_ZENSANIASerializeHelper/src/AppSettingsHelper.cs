/*
 * Saves a settings object of type T to one file in a settings folder, as XML or binary, through
 * Serializer, and reads it back through Deserializer with DefaultSettings passed along. Before a
 * save overwrites an existing file, the current file can be copied to a dated .bak name in the
 * backup folder. Old backups are then deleted oldest first until at most NumberOfSettingsBackups
 * remain, and SettingsBackupFiles is rebuilt from a directory scan. Export and import let caller
 * callbacks choose the path. Outcomes are reported through the optional delegate properties, and a
 * null delegate simply means no notification.
 */
namespace ZENSANIA.SerializeHelper
{
    using ZENSANIA.SerializeHelper.Model;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    [Obsolete("Wegen massiver Codierungsprobleme ist der AppSettingsHelper obsolete. Verwenden Sie stattdessen AppSettingsManager<T>.")]
    public class AppSettingsHelper<T>
        where T : class
    {
        /// <summary>
        /// Folder for backup copies; it equals the settings folder when no non-blank custom backup
        /// path is given.
        /// </summary>
        private readonly string _backupSettingsPath;
        /// <summary>
        /// BackupSettingsType.None turns off backup copies in SaveSettings.
        /// </summary>
        private BackupSettingsType _backupSettingsType;
        private readonly string _filename;
        private readonly SettingsFileType _settingsFileType;
        private readonly string _settingsPath;

        public T DefaultSettings { get; set; }

        /// <summary>
        /// Is null when the backup folder does not exist, because LoadBackupSettings returns null
        /// then; it is rescanned after each new backup copy.
        /// </summary>
        public List<SettingsBackupFile> SettingsBackupFiles { get; private set; }

        /// <summary>
        /// A null value disables both backup copies and pruning; the default of 10 keeps at most
        /// ten matching .bak files.
        /// </summary>
        public int? NumberOfSettingsBackups { get; set; } = 10;

        public AppSettingsHelper(string settingsPath, SettingsFileType settingsFileType, string customFilename = null, BackupSettingsType backupSettingsType = BackupSettingsType.None, string customBackupPath = null)
        {
            _settingsPath = settingsPath;
            _settingsFileType = settingsFileType;
            _backupSettingsType = backupSettingsType;

            _backupSettingsPath = string.IsNullOrWhiteSpace(customBackupPath) ? settingsPath : customBackupPath;

            // A blank or whitespace customFilename falls back to Settings.config for XML and
            // Settings.bin for binary.
            switch (settingsFileType)
            {
                case SettingsFileType.XML:
                    _filename = string.IsNullOrWhiteSpace(customFilename) ? "Settings.config" : customFilename;
                    break;

                case SettingsFileType.Binary:
                    _filename = string.IsNullOrWhiteSpace(customFilename) ? "Settings.bin" : customFilename;
                    break;
            }

            // Scanning at construction makes the backup list available before the first save.
            SettingsBackupFiles = LoadBackupSettings();
        }

        public delegate void BackupSettingsFailedDelegate(Exception exception);

        public delegate void ExportFailedDelegate(Exception exception);

        public delegate void ExportSuccessDelegate();

        public delegate void ImportFailedDelegate(Exception exception);

        public delegate void ImportSuccessDelegate();

        // Eventhandling
        public delegate void LoadedSettingsSuccessDelegate();

        public delegate void LoadSettingsFailedDelegate(Exception exception);

        public delegate void SaveSettingsFailedDelegate(Exception exception);
        // Properties
        public LoadSettingsFailedDelegate LoadSettingsFailed { get; set; }

        public LoadedSettingsSuccessDelegate LoadedSettingsSuccess { get; set; }

        public SaveSettingsFailedDelegate SaveSettingsFailed { get; set; }

        public BackupSettingsFailedDelegate BackupSettingsFailed { get; set; }

        public ExportFailedDelegate ExportFailed { get; set; }

        public ExportSuccessDelegate ExportSuccess { get; set; }

        public ImportFailedDelegate ImportFailed { get; set; }

        public ImportSuccessDelegate ImportSuccess { get; set; }

        /// <summary>
        /// The callback gets a .bak extension, a filter and a suggested name stamped with
        /// day-month-year_hour-minute. It returns true to go ahead and may replace FileName; the
        /// final path is then split into folder and file name for the serializer.
        /// </summary>
        public void ExportSettings(T settings, Func<ExportSettingsParameters, bool> onExport, string exportFilename = null)
        {
            var exportParamters = new ExportSettingsParameters
            {
                DefaultExt = ".bak",
                FileName = !string.IsNullOrWhiteSpace(exportFilename) ? exportFilename : string.Format(format: @"Export-({0:dd-MM-yyyy_HH-mm})", DateTime.Now),
                Filter = @"Backup files (*.bak)|*.bak",
            };

            // If the callback is null or returns false, nothing is written and no event fires.
            if (onExport != null && onExport(exportParamters))
            {
                // FileName is read after the callback, so a path chosen in the callback wins over
                // the suggestion.
                var path = exportParamters.FileName;
                try
                {
                    switch (_settingsFileType)
                    {
                        case SettingsFileType.XML:
                            var xmlResult = new Serializer().SaveObjectToXml(settings, System.IO.Path.GetDirectoryName(path), System.IO.Path.GetFileName(path));
                            if (!xmlResult.Successful)
                            {
                                ExportFailed?.Invoke(xmlResult.Exception);
                                // Returning here keeps ExportSuccess from firing after a failed
                                // write.
                                return;
                            }
                            break;

                        case SettingsFileType.Binary:
                            var binaryResult = new Serializer().SaveObjectToBinary(settings, System.IO.Path.GetDirectoryName(path), System.IO.Path.GetFileName(path));
                            if (!binaryResult.Successful)
                            {
                                ExportFailed?.Invoke(binaryResult.Exception);
                                return;
                            }
                            break;
                    }
                    ExportSuccess?.Invoke();
                }

                catch (Exception exc)
                {
                    SaveSettingsFailed?.Invoke(exc);
                }
            }
        }

        [Obsolete("Wegen der Massiven Codierungsprobleme ist der AppSettingsHelper Obsolte, es wird einen neuen geben, welche die alten Einstellungen konvertieren kann")]
        public T ImportSettings(Func<ImportSettingsParamters, ImportSettingsReturnParamters> onImportSettings)
        {
            T returnValue = default;

            var importParamters = new ImportSettingsParamters
            {
                DefaultExt = ".bak",
                Filter = @"Backup files (*.bak)|*.bak",
            };

            var importReturnParamters = onImportSettings?.Invoke(importParamters);

            if (importReturnParamters?.Success == true)
            {
                var path = importReturnParamters.FileName;

                SerializeHelperReturnParameter result;
                switch (_settingsFileType)
                {
                    case SettingsFileType.XML:
                        returnValue = new Deserializer().OpenFromXml(System.IO.Path.GetDirectoryName(path), out result, DefaultSettings, specificFilename: System.IO.Path.GetFileName(path));
                        if (!result.Successful)
                            ImportFailed?.Invoke(result.Exception);
                        else
                            ImportSuccess?.Invoke();
                        break;

                    case SettingsFileType.Binary:
                        returnValue = new Deserializer().OpenFromBinary(System.IO.Path.GetDirectoryName(path), out result, DefaultSettings, specificFilename: System.IO.Path.GetFileName(path));
                        if (!result.Successful)
                            ImportFailed?.Invoke(result.Exception);
                        else
                            ImportSuccess?.Invoke();
                        break;
                }
            }

            return returnValue;
        }

        [Obsolete("Wegen der Massiven Codierungsprobleme ist der AppSettingsHelper Obsolte, es wird einen neuen geben, welche die alten Einstellungen konvertieren kann")]
        public T LoadSettings(SettingsBackupFile backupFile = null)
        {
            T returnValue = null;

            switch (_settingsFileType)
            {
                case SettingsFileType.XML:
                    returnValue = new Deserializer().OpenFromXml(backupFile?.SettingsFilePath ?? _settingsPath, out SerializeHelperReturnParameter xmlResult, DefaultSettings, specificFilename: backupFile?.SettingsFileName ?? _filename);
                    if (!xmlResult.Successful)
                        LoadSettingsFailed?.Invoke(xmlResult.Exception);
                    else
                        LoadedSettingsSuccess?.Invoke();
                    break;

                case SettingsFileType.Binary:
                    returnValue = new Deserializer().OpenFromBinary(backupFile?.SettingsFilePath ?? _settingsPath, out SerializeHelperReturnParameter binaryResult, DefaultSettings, specificFilename: backupFile?.SettingsFileName ?? _filename);
                    if (!binaryResult.Successful)
                        LoadSettingsFailed?.Invoke(binaryResult.Exception);
                    else
                        LoadedSettingsSuccess?.Invoke();
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// The backup and the save sit in separate try blocks, so a failed backup still lets the
        /// save run. The copy is taken before the serializer overwrites the file, so it holds the
        /// previous contents.
        /// </summary>
        public void SaveSettings(T settings)
        {
            try
            {
                if (System.IO.File.Exists(System.IO.Path.Combine(_settingsPath, _filename)))
                {
                    if (NumberOfSettingsBackups.HasValue && _backupSettingsType != BackupSettingsType.None)
                    {
                        var newFileName = CreateDatedFile(_filename, _backupSettingsType);
                        // An existing dated name means no new copy. In Daily mode, for example,
                        // the second save of a day keeps the first copy, which holds the state
                        // from before that day's first save.
                        if (!System.IO.File.Exists(newFileName))
                        {
                            // The backup folder is created on first use.
                            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(newFileName)))
                                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(newFileName));

                            System.IO.File.Copy(System.IO.Path.Combine(_settingsPath, _filename), newFileName);
                            // Pruning runs only after a new copy, then the public list is
                            // rescanned so it matches the disk.
                            CleanupBackupFiles();
                            SettingsBackupFiles = LoadBackupSettings();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BackupSettingsFailed?.Invoke(ex);
            }
            try
            {
                switch (_settingsFileType)
                {
                    case SettingsFileType.XML:
                        var xmlResult = new Serializer().SaveObjectToXml(settings, _settingsPath, _filename);
                        if (!xmlResult.Successful)
                            SaveSettingsFailed?.Invoke(xmlResult.Exception);
                        break;

                    case SettingsFileType.Binary:
                        var binaryResult = new Serializer().SaveObjectToBinary(settings, _settingsPath, _filename);
                        if (!binaryResult.Successful)
                            SaveSettingsFailed?.Invoke(binaryResult.Exception);
                        break;
                }
            }
            catch (Exception exc)
            {
                SaveSettingsFailed?.Invoke(exc);
            }
        }

        /// <summary>
        /// Builds "&lt;name without extension&gt;-Backup-&lt;stamp&gt;.bak" in the backup folder.
        /// "Settings.config" with Daily gets a yyyyMMdd stamp, Weekly gets the year followed by the
        /// unpadded week number, and EverySave or any other value gets a stamp down to seconds.
        /// </summary>
        private string CreateDatedFile(string name, BackupSettingsType backupSettingsType)
        {
            var filename = System.IO.Path.GetFileNameWithoutExtension(name);
            switch (backupSettingsType)
            {
                case BackupSettingsType.Daily:
                    return System.IO.Path.Combine(_backupSettingsPath, string.Format(@"{0}-Backup-{1:yyyyMMdd}.bak", filename, DateTime.Now));

                case BackupSettingsType.Weekly:
                    return System.IO.Path.Combine(_backupSettingsPath, string.Format(@"{0}-Backup-{1:yyyy}{2}.bak", filename, DateTime.Now, GetWeekOfYear(DateTime.Now)));

                case BackupSettingsType.EverySave:
                    return System.IO.Path.Combine(_backupSettingsPath, string.Format(@"{0}-Backup-{1:yyyyMMddhhmmss}.bak", filename, DateTime.Now));
            }

            return System.IO.Path.Combine(_backupSettingsPath, string.Format(@"{0}-Backup-{1:yyyyMMddhhmmss}.bak", filename, DateTime.Now));
        }

        /// <summary>
        /// Matches any file whose full path contains "-Backup-" and ends in ".bak", not only copies
        /// of _filename. Backups of other settings files in the same folder are therefore listed
        /// and count toward the limit.
        /// </summary>
        private List<SettingsBackupFile> LoadBackupSettings()
        {
            if (!System.IO.Directory.Exists(_backupSettingsPath))
                return null;

            var files = System.IO.Directory.GetFiles(_backupSettingsPath);

            if (files == null)
                return null;

            var settingsFiles = files.Where(x => x.Contains(@"-Backup-") && x.EndsWith(".bak"));

            if (settingsFiles == null)
                return null;

            return settingsFiles.Select(x => new SettingsBackupFile(x)).ToList();
        }

        /// <summary>
        /// Deletes one file at a time, choosing the smallest SettingsTime each time and rescanning
        /// after each delete. With a limit of 10 and 12 matching files, the two oldest go.
        /// </summary>
        private void CleanupBackupFiles()
        {
            if (!NumberOfSettingsBackups.HasValue)
                return;

            var files = LoadBackupSettings();

            if (files.Count <= NumberOfSettingsBackups.GetValueOrDefault())
                return;

            while (files.Count > NumberOfSettingsBackups.GetValueOrDefault())
            {
                var oldestFile = files.OrderBy(x => x.SettingsTime).First();

                System.IO.File.Delete(oldestFile.SettingsFullpath);
                files = LoadBackupSettings();
            }
        }

        /// <summary>
        /// Moving Monday to Wednesday forward three days makes Calendar.GetWeekOfYear with
        /// FirstFourDayWeek and Monday give ISO 8601 week numbers. For example, a late-December
        /// Monday that the plain rule counts as week 53 lands on Thursday of the next week and
        /// yields week 1.
        /// </summary>
        private int GetWeekOfYear(DateTime time)
        {
            DayOfWeek day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(time);
            if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
            {
                time = time.AddDays(3);
            }

            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(time, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }
    }
}
