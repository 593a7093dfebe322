/*
 * Backs up a SQL Server database through SMO to a .bak file on the file system, on a network share
 * or inside a zip archive. BackupDatabase hands off to Backup, which picks a BackupLocation (the
 * destination folder itself or a timestamped temporary folder), settles a free file name, maps the
 * folder as a drive on the SQL Server for network locations, and runs the backup. A backup written
 * to the temporary folder is then compressed into the archive or moved to its destination, and the
 * database can be dropped afterwards. The BackupLocation is filled in step by step, and the
 * medium's CompletePath and TemporaryFiles change along the way, so the steps depend on their
 * order. CleanupAndReturn deletes the registered temporary files, unmaps the drive and closes the
 * settings connection.
 */
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System.Diagnostics;
using ZENSANIA.FileManagementHelper;
using ZENSANIA.FileManagementHelper.Model;
using ZENSANIA.SqlServerAndDatabaseHelper.DatabaseBackupHelper.Model;
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;
using ZENSANIA.SqlServerAndDatabaseHelper.Model;
using ZENSANIA.DataTransfer.DTO.Common;

namespace ZENSANIA.SqlServerAndDatabaseHelper.DatabaseBackupHelper
{
    /// <summary>
    /// Provides helper methods
    /// </summary>
    public static partial class DatabaseBackupHelper
    {
        /// <summary>
        /// Backup the specified database to an file
        /// </summary>
        /// <param name="settings">The database backup settings</param>
        /// <param name="progressSettings">Setting for the operation process</param>
        /// <returns><see cref="OperationResult"/></returns>
        public static OperationResult BackupDatabase
            (DatabaseBackupSettings settings, OperationProgressSettings? progressSettings = null)
        {
            // Declared before try so the catch block can hand the same connection to cleanup; if
            // the failure came before it was created, the catch builds one from the settings.
            SqlConnection? sqlConnection = null;
            try
            {
                var onLog = progressSettings?.OnLog;
                if (settings == null)
                {
                    return
                        new OperationResult(false, "Settings not specified");
                }

                LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Connecting to server and database");
                var connectionToMasterDb = settings.SqlConnection;
                // SMO works over settings.SqlConnection directly, while a second SqlConnection
                // from the same connection string serves the SqlHelper calls and the unmapping in
                // cleanup; StatementTimeout 43200 seconds is twelve hours.
                var smoServer = new Server(new ServerConnection(connectionToMasterDb) { StatementTimeout = 43200 });
                sqlConnection = new SqlConnection(connectionToMasterDb.ConnectionString);

                var result = Backup(smoServer, sqlConnection, settings, settings.BackupMedium, settings.BackupToTempFirst, progressSettings?.OnLog, progressSettings?.OnProgress);

                if (!result.Successful)
                {
                    return CleanupAndReturn(settings, sqlConnection, result, onLog);
                }

                return CleanupAndReturn(settings, sqlConnection, new OperationResult(), onLog);

            }
            catch (Exception exception)
            {
                return CleanupAndReturn(settings, sqlConnection ?? new SqlConnection(settings?.SqlConnection.ConnectionString), new OperationResult(exception), progressSettings?.OnLog);
            }
        }

        #region private backup methods

        /// <summary>
        /// Runs the backup steps in order and stops at the first failed one. A missing database is
        /// reported before any folder, drive or file is touched.
        /// </summary>
        private static OperationResult Backup
        (Server? smoServer, SqlConnection? sqlConnection, DatabaseBackupSettings? settings, IBackupMedium? backupMedium, bool backupToTemp, Action<LogEntry>? onLog, Action<int>? onProgress)
        {
            LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Preparing Backup Job");
            if (!smoServer.Databases.Contains(settings.DatabaseName))
            {
                return
                    new OperationResult(false, $"Database {settings.DatabaseName} does not exist");
            }

            // backupToTemp is passed by ref because a file-system medium on a remote SQL Server
            // switches it on; the progress scaling and the move step below read the updated value.
            var backupLocation = GetActualBackupLocation(sqlConnection, backupMedium, ref backupToTemp, settings);

            if (backupLocation == null)
            {
                return new OperationResult(false, "Backup location could not be determed");
            }

            var operationResult = DetermineFilenameForBackup(backupLocation, settings, onLog);
            if (!operationResult.Successful)
            {
                return new OperationResult(false, "Error determine backup filename", null, operationResult.GetException());
            }

            // Create folder and map network drive on sql-server
            if (backupLocation.IsNetworkLocation)
            {
                operationResult = PrepareNetworkBackup(sqlConnection, backupLocation, onLog);
                if (!operationResult.Successful)
                {
                    return operationResult;
                }
            }

            // With an archive or a temporary copy the backup fills 0–50 and zipping or moving
            // fills 50–100: backup at 60% reports 30, zip at 40% reports 70; a direct backup
            // reports its percent unchanged.
            operationResult = CreateAndExecuteBackup(smoServer, backupMedium, backupLocation, settings, onLog, i =>
            {
                if (settings.BackupMedium is ArchiveBackupMedium || backupToTemp)
                {
                    onProgress?.Invoke(i / 2);
                }
                else
                {
                    onProgress?.Invoke(i);
                }
            });
            if (!operationResult.Successful)
            {
                return operationResult;
            }

            // Compress backup into the archive
            if (backupMedium is ArchiveBackupMedium archiveBackupMedium)
            {
                operationResult = ZipBackupFile(archiveBackupMedium, backupLocation, settings, onLog, i => onProgress?.Invoke(50 + i / 2));
                if (!operationResult.Successful)
                {
                    return operationResult;
                }
            }
            // Archive is not used, if sql-server is not localhost or network location is used and copy to temp folder is selected,
            // move the backup to the final destination
            else if (backupToTemp)
            {
                operationResult = MoveBackupFile(backupLocation, settings, onLog, i => onProgress?.Invoke(50 + i / 2));
                if (!operationResult.Successful)
                {
                    return operationResult;
                }
            }

            // The database is dropped only after the backup and any zip or move have succeeded.
            if (settings.DeleteDatabaseAfter)
            {
                operationResult = SqlHelper.DeleteDatabaseIfExist(sqlConnection, settings.DatabaseName);
                if (!operationResult.Successful)
                {
                    return operationResult;
                }
            }

            return new OperationResult();
        }

        #region Preparation

        /// <summary>
        /// Decides where SQL Server writes the .bak and whether it is copied on afterwards.
        /// Temporary locations are stored in settings.TemporaryFilesPath and are marked as network
        /// locations, so they are always created and mapped as a drive on the server. An archive
        /// always goes through the temporary folder; file-system and network media go there only
        /// when backupToTemp is set. A null medium or any other medium type gives null, which
        /// Backup reports as an undeterminable location.
        /// </summary>
        private static BackupLocation? GetActualBackupLocation
        (SqlConnection? sqlConnection, IBackupMedium? backupMedium, ref bool backupToTemp, DatabaseBackupSettings settings)
        {
            if (backupMedium == null)
            {
                return null;
            }

            // The folder name carries the database name and a timestamp down to hundredths of a
            // second, giving each run its own folder under the temporary location.
            var temporaryCompletePath = backupMedium.TemporaryLocation != null ? Path.Combine(backupMedium.TemporaryLocation.FullPath, $"{settings.DatabaseName}_{DateTime.Now:yyyMMddHHmmssff}") : null;
            var serverIsLocalhost = SqlHelper.CheckIfServerIsLocalhost(sqlConnection);

            switch (backupMedium)
            {
                // When using zip file as backup, always copy backup to temp first
                case ArchiveBackupMedium archiveBackupMedium:
                    settings.TemporaryFilesPath = temporaryCompletePath;

                    return new BackupLocation
                    {
                        Path = temporaryCompletePath,
                        Username = archiveBackupMedium.TemporaryLocation!.NetworkUsername,
                        Password = archiveBackupMedium.TemporaryLocation!.NetworkPassword,
                        IsNetworkLocation = true
                    };
                case FileSystemBackupMedium fileSystemBackupMedium:
                    // Copy to temp first when selected or when the sql-server is not localhost
                    backupToTemp = backupToTemp || !serverIsLocalhost;

                    if (backupToTemp)
                    {
                        settings.TemporaryFilesPath = temporaryCompletePath;

                        return new BackupLocation
                        {
                            Path = temporaryCompletePath,
                            Username = fileSystemBackupMedium.TemporaryLocation!.NetworkUsername,
                            Password = fileSystemBackupMedium.TemporaryLocation!.NetworkPassword,
                            CopyBackupTo = fileSystemBackupMedium.CompletePath,
                            IsNetworkLocation = true
                        };
                    }
                    else
                    {
                        return new BackupLocation
                        {
                            Path = Path.GetDirectoryName(fileSystemBackupMedium.CompletePath),
                            FileName = $"{fileSystemBackupMedium.Filename}{fileSystemBackupMedium.FileExtension}",
                            IsNetworkLocation = false
                        };
                    }

                // When using Networkpath as backup, copy to temp first when selected
                case NetworkBackupMedium networkBackupMedium:

                    if (backupToTemp)
                    {
                        settings.TemporaryFilesPath = temporaryCompletePath;

                        return new BackupLocation
                        {
                            Path = temporaryCompletePath,
                            Username = networkBackupMedium.TemporaryLocation!.NetworkUsername,
                            Password = networkBackupMedium.TemporaryLocation!.NetworkPassword,
                            CopyBackupTo = networkBackupMedium.CompletePath,
                            IsNetworkLocation = true
                        };
                    }
                    else
                    {
                        return new BackupLocation
                        {
                            Path = Path.GetDirectoryName(networkBackupMedium.CompletePath),
                            FileName = $"{networkBackupMedium.Filename}{networkBackupMedium.FileExtension}",
                            Username = networkBackupMedium.NetworkUsername,
                            Password = networkBackupMedium.NetworkPassword,
                            IsNetworkLocation = true
                        };
                    }
            }

            return null;
        }

        /// <summary>
        /// Sets FileName to the medium's Filename, or the database name when that is null, plus the
        /// extension, and checks in backupLocation.Path from this machine whether it already
        /// exists. With OverwriteExistingBackup the old file is deleted. Otherwise a dated name is
        /// built from DatabaseName, numbered from 2 while taken: if Shop.bak, Shop_yyyyMMdd.bak and
        /// Shop_yyyyMMdd_2.bak all exist, the result is Shop_yyyyMMdd_3.bak. Exceptions come back
        /// as a failed result.
        /// </summary>
        private static OperationResult DetermineFilenameForBackup
        (BackupLocation backupLocation, DatabaseBackupSettings settings, Action<LogEntry>? onLog, string extension = ".bak")
        {
            try
            {
                var path = backupLocation.Path;
                backupLocation.FileName = $"{settings.BackupMedium.Filename ?? settings.DatabaseName}{extension}";
                var backupFilename = Path.Combine(path, backupLocation.FileName);

                // when selected, overwrite existing backup file
                if (File.Exists(backupFilename))
                {
                    if (settings.OverwriteExistingBackup)
                    {
                        LogEntryHelpers.Log(onLog, LogEntry.LogType.Info,
                            $"Destination Backup {backupFilename} File already exist, deleting destination file.");

                        File.Delete(backupFilename);
                    }
                    else
                    {
                        var counter = 1;
                        var backupNumberFormat = $"{Path.Combine(backupLocation.Path, settings.DatabaseName)}_{DateTime.Now:yyyyMMdd}";
                        if (File.Exists(backupNumberFormat + extension))
                        {
                            counter++;
                            while (File.Exists(backupNumberFormat + $"_{counter}{extension}"))
                            {
                                counter++;
                            }
                        }
                        backupLocation.FileName = settings.DatabaseName;
                        backupLocation.FileName += counter == 1 ? $"_{DateTime.Now:yyyyMMdd}" : $"_{DateTime.Now:yyyyMMdd}_{counter}";
                        backupLocation.FileName += extension;

                        LogEntryHelpers.Log(onLog, LogEntry.LogType.Info,
                            $"Destination Backup file already exist, changing destination filename to ({backupLocation.FileName})");
                    }
                }

                return new OperationResult();

            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Creates the backup folder through the SQL Server connection and maps it as a drive on
        /// the server with the location's credentials. With the trailing slash added,
        /// GetDirectoryName yields the folder itself, not its parent.
        /// </summary>
        private static OperationResult PrepareNetworkBackup
        (SqlConnection? sqlConnection, BackupLocation? backupLocation, Action<LogEntry>? onLog)
        {
            // Create folder on sql-server for network drive maping
            var operationResult =
                SqlHelper.CreateFolder(sqlConnection, Path.GetDirectoryName(backupLocation.Path.AddSlash()).AddSlash());
            if (!operationResult.Successful)
            {
                return operationResult;
            }

            // Map Network Path on sql-server
            var mapOperationResult =
                SqlHelper.MapNetworkDrive(sqlConnection, Path.GetDirectoryName(backupLocation.Path.AddSlash()).AddSlash(), backupLocation.Username, backupLocation.Password, onLog);
            // The mapping's detailed message is logged whether the mapping succeeded or not.
            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, mapOperationResult.DetailedMessage);
            if (!mapOperationResult.Successful)
            {
                return mapOperationResult;
            }

            // The drive path is fixed from FileName, which is why DetermineFilenameForBackup must
            // run before this method.
            backupLocation.NetworkDrivePath = $"{SqlHelper.TempSqlServerDrive}\\{backupLocation.FileName}";

            return new OperationResult();
        }
        #endregion

        #region Execution

        /// <summary>
        /// Points the medium's CompletePath at the target, using NetworkDrivePath when a drive was
        /// mapped and otherwise Path plus FileName, and runs the SMO backup to that file.
        /// Server-side compression is on only for SqlCompression. The description falls back to the
        /// database name, which also names the backup set and the media. An exception from
        /// SqlBackup is returned as a failed result.
        /// </summary>
        private static OperationResult CreateAndExecuteBackup
        (Server? smoServer, IBackupMedium? backupMedium, BackupLocation? backupLocation, DatabaseBackupSettings settings, Action<LogEntry>? onLog, Action<int>? onProgress)
        {
            try
            {
                backupMedium.CompletePath = backupLocation.NetworkDrivePath ?? $"{(backupLocation.Path.AddSlash())}{backupLocation.FileName}";

                var databaseBackupHelperWrapper = new Backup
                {
                    Database = settings.DatabaseName,
                    Action = BackupActionType.Database,
                    Devices =
                    {
                        new BackupDeviceItem
                        {
                            Name = backupMedium.CompletePath,
                            DeviceType = DeviceType.File
                        }
                    },
                    CompressionOption = settings.BackupCompressionType == BackupCompressionType.SqlCompression ? Microsoft.SqlServer.Management.Smo.BackupCompressionOptions.On : Microsoft.SqlServer.Management.Smo.BackupCompressionOptions.Off,
                    BackupSetDescription =
                    string.IsNullOrWhiteSpace(settings.BackupDescription)
                        ? settings.DatabaseName
                        : settings.BackupDescription,
                    BackupSetName = settings.DatabaseName,
                    MediaName = settings.DatabaseName
                };

                databaseBackupHelperWrapper.PercentComplete += delegate (object sender, PercentCompleteEventArgs args)
                {
                    onProgress?.Invoke(args.Percent);
                    if (!string.IsNullOrWhiteSpace(args.Message))
                    {
                        LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, args.Message);
                    }
                };

                databaseBackupHelperWrapper.Complete += delegate (object sender, ServerMessageEventArgs args)
                {
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, args.Error.Message);
                };
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Backup Database");

                databaseBackupHelperWrapper.SqlBackup(smoServer);
                return new OperationResult();

            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Compresses the .bak from the temporary folder, addressed by its path as seen from this
        /// machine rather than the drive path, into ArchivePath with the archive password. If the
        /// archive exists and overwriting is off, the new archive goes into the same folder under
        /// FileName plus a timestamp, for example Shop.bak_yyyyMMddHHmmssff.zip. The .bak is
        /// registered as temporary only after a successful compression, so cleanup removes it in
        /// that case.
        /// </summary>
        private static OperationResult ZipBackupFile
        (ArchiveBackupMedium? archiveBackupMedium, BackupLocation? backupLocation, DatabaseBackupSettings settings, Action<LogEntry>? onLog, Action<int>? onProgress)
        {
            try
            {
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Compressing backup file");
                var backupFile = Path.Combine(backupLocation.Path, backupLocation.FileName);
                var currentArchivePath = archiveBackupMedium.ArchivePath;

                // when selected, overwrite existing backup file
                if (File.Exists(currentArchivePath))
                {
                    if (settings.OverwriteExistingBackup)
                    {
                        File.Delete(currentArchivePath);
                    }
                    else
                    {
                        // Without overwrite, a timestamped archive name is used in the archive's
                        // folder.
                        currentArchivePath = Path.Combine(Path.GetDirectoryName(archiveBackupMedium.ArchivePath), $"{backupLocation.FileName}_{DateTime.Now:yyyyMMddHHmmssff}.zip");
                    }
                }

                // The stopwatch only measures the duration written to the log.
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                var compressResult = Compressor.CompressToZipfile(new List<IFileToCompress>
            {
                new FileToCompress
                {
                    FilePath = backupFile
                }
            }, currentArchivePath,
                    new CompressorSettings
                    {
                        ArchivePassword = settings.ArchivePassword,
                        OnPercentCompleted = progress =>
                        {
                            onProgress?.Invoke(progress.Percent);
                            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info,
                              $"Compressing backup {progress.Percent}% ({progress.CurrentMegaByte}MB/{progress.MegaByteTotal}MB)");
                        }
                    }
                );
                if (!compressResult.Successful)
                {
                    return compressResult;
                }

                settings.BackupMedium.AddTemporaryFile(backupFile);
                stopwatch.Stop();

                LogEntryHelpers.Log(onLog, LogEntry.LogType.Info,
                    $"Compressing finished in {stopwatch.Elapsed:g}");

                return new OperationResult();

            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Moves the .bak from the temporary folder to CopyBackupTo with RemoveSource set. The
        /// source is registered as temporary before the move, so cleanup removes it if the move
        /// fails. If the destination exists and overwriting is off, a new name in its folder is
        /// used: Shop.bak becomes Shop_yyyyMMddHHmmssff.bak, with every ".bak" in FileName removed
        /// first.
        /// </summary>
        private static OperationResult MoveBackupFile
        (BackupLocation? backupLocation, DatabaseBackupSettings settings, Action<LogEntry>? onLog, Action<int>? onProgress)
        {
            try
            {
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Moving backup file");
                var tempSource = Path.Combine(backupLocation.Path, backupLocation.FileName);
                settings.BackupMedium.AddTemporaryFile(tempSource);

                var currentDestination = backupLocation.CopyBackupTo;
                // when selected, overwrite existing backup file
                if (File.Exists(currentDestination))
                {
                    if (settings.OverwriteExistingBackup)
                    {
                        File.Delete(currentDestination);
                    }
                    else
                    {
                        // Without overwrite, a timestamped .bak name is used in the folder of
                        // CopyBackupTo.
                        currentDestination = Path.Combine(Path.GetDirectoryName(backupLocation.CopyBackupTo), $"{backupLocation.FileName.Replace(".bak", "")}_{DateTime.Now:yyyyMMddHHmmssff}.bak");
                    }
                }

                var stopwatch = new Stopwatch();
                stopwatch.Start();

                LogEntryHelpers.Log(onLog, LogEntry.LogType.Info,
                    $"Moving from {tempSource} to {currentDestination}");

                var moveResult = Copier.CopyMoveFiles(new List<FileToCopy>
                {
                    new FileToCopy(null, null)
                    {
                        SourcePath = tempSource,
                        Destination = currentDestination,
                    }
                },
                    new CopyFileSettings
                    {
                        RemoveSource = true,
                        OnPercentCompleted = progress =>
                        {
                            onProgress?.Invoke(progress.Percent);
                            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info,
                              $"Moving backup {progress.Percent}% ({progress.CurrentMegaByte}MB/{progress.MegaByteTotal}MB)");
                        }
                    }
                );
                if (!moveResult.Successful)
                {
                    return moveResult;
                }

                stopwatch.Stop();

                LogEntryHelpers.Log(onLog, LogEntry.LogType.Info,
                    $"Moving finished in {stopwatch.Elapsed:g}");

                return new OperationResult();

            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }
        #endregion

        #region Cleanup and Return

        /// <summary>
        /// Deletes each file listed in the medium's TemporaryFiles, each in its own try so failures
        /// are dropped. It then unmaps the server drive over the given connection, closes
        /// settings.SqlConnection and returns the result unchanged.
        /// </summary>
        private static OperationResult CleanupAndReturn(DatabaseBackupSettings settings, SqlConnection connection, OperationResult result, Action<LogEntry>? onLog)
        {
            LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Cleaning up after Restoreafter Restore");
            settings.BackupMedium?.TemporaryFiles?.ForEach(x =>
            {
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Removing temp file ({x})");
                try
                {
                    File.Delete(x);

                    var parent = Path.GetDirectoryName(x);
                    // A folder that holds no files directly is deleted recursively, together with
                    // any subfolders it still contains.
                    if (parent != null && !Directory.EnumerateFiles(parent).Any())
                    {
                        LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Removing empty temp folder ({parent})");
                        Directory.Delete(parent, true);
                    }
                }
                catch
                {
                    // ignored
                }
            });

            SqlHelper.UnMapNetworkDrive(connection);
            settings?.SqlConnection?.Close();
            return result;
        }

        #endregion

        #endregion
    }
}
