/*
 * Restores a SQL Server database through SMO from a backup on the file system, on a network share
 * or inside an archive. The public RestoreDatabase first makes the backup readable for the SQL
 * Server by extracting the archive, copying to a temporary folder or mapping a drive on the
 * server, and rewrites the medium's CompletePath to that path. The private RestoreDatabase then
 * settles the target name, relocates the data and log files through
 * PrepareDatabaseFilesForRestore, runs the restore and switches the database to simple recovery.
 * Temporary files are registered on the medium as they appear, and CleanupAndReturn deletes them
 * when the public method exits through it. Progress is reported as one 0–100 range, with
 * preparation usually filling the first half and the restore the second.
 */
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System.Data;
using ZENSANIA.FileManagementHelper.Model;
using ZENSANIA.SqlServerAndDatabaseHelper.DatabaseBackupHelper.Model;
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;
using ZENSANIA.SqlServerAndDatabaseHelper.Model;
using ZENSANIA.DataTransfer.DTO.Common;
using FileToCompress = ZENSANIA.FileManagementHelper.Model.FileToCompress;
using ZENSANIA.FileManagementHelper;

namespace ZENSANIA.SqlServerAndDatabaseHelper.DatabaseBackupHelper
{
    public static partial class DatabaseBackupHelper
    {


        #region Restore Database

        /// <summary>
        /// Restore the specified database from an file
        /// </summary>
        /// <param name="settings">The database restore settings</param>
        /// <param name="progressSettings">Setting for the operation process</param>
        /// <returns><see cref="OperationResult"/></returns>
        public static OperationResult RestoreDatabase
            (DatabaseRestoreSettings settings, OperationProgressSettings? progressSettings = null)
        {
            // Any exception from the steps below becomes a failed OperationResult after cleanup,
            // so callers get a result instead of an exception.
            try
            {
                var onLog = progressSettings?.OnLog;

                if (settings == null)
                {
                    return new OperationResult(false, "Settings not specified");
                }

                LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Connecting to server and database");
                // Get Master Server smo entity
                var connectionToMasterDb = settings.SqlConnection;
                // The SMO server gets its own SqlConnection built from the connection string,
                // separate from settings.SqlConnection, which the SqlHelper calls (folder
                // creation, drive mapping, database deletion) and cleanup use and close;
                // StatementTimeout is in seconds, so 43200 allows twelve hours for long restores.
                var smoServer = new Server(new ServerConnection(new SqlConnection(connectionToMasterDb.ConnectionString)) { StatementTimeout = 43200 });

                var result = new OperationResult();

                // Each case maps its steps onto the caller's range: for an archive, extracting at
                // 60% reports 30 and restoring at 60% reports 50 + 30 = 80.
                switch (settings.BackupMedium)
                {
                    case ArchiveBackupMedium archiveBackupMedium:
                        LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Preparing Archive Restore");
                        // Extraction sets CompletePath to the backup found in the archive, and the
                        // restore reads its device name from that path, so this order is required.
                        result = ExtractArchiveBackup(connectionToMasterDb, archiveBackupMedium, onLog, i => progressSettings?.OnProgress?.Invoke(Convert.ToInt32(i / 2)));
                        if (!result.Successful)
                        {
                            return CleanupAndReturn(settings, result, onLog);
                        }
                        result = RestoreDatabase(smoServer, settings, archiveBackupMedium, onLog, i => progressSettings?.OnProgress?.Invoke(50 + Convert.ToInt32(i / 2)));
                        if (!result.Successful)
                        {
                            return CleanupAndReturn(settings, result, onLog);
                        }
                        break;

                    case NetworkBackupMedium networkBackupMedium:
                        LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Preparing Network Restore");
                        result = PrepareNetworkRestore(connectionToMasterDb, networkBackupMedium, onLog, i => progressSettings?.OnProgress?.Invoke(Convert.ToInt32(i / 2)));
                        if (!result.Successful)
                        {
                            return CleanupAndReturn(settings, result, onLog);
                        }
                        // With CopyToTempFirst the copy filled the first half, so the restore is
                        // shifted to 50–100; otherwise the share was only mapped and the restore
                        // reports 0–100 unchanged.
                        result = RestoreDatabase(smoServer, settings, networkBackupMedium, onLog, i => progressSettings?.OnProgress?.Invoke(networkBackupMedium.CopyToTempFirst ? 50 + Convert.ToInt32(i / 2) : i));
                        if (!result.Successful)
                        {
                            return CleanupAndReturn(settings, result, onLog);
                        }
                        break;

                    case FileSystemBackupMedium fileSystemBackupMedium:
                        LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Preparing FileSystem Restore");

                        // The copy also runs when the SQL Server is not this machine, since a
                        // local path of this machine would otherwise be handed to the remote
                        // server.
                        if (fileSystemBackupMedium.CopyToTempFirst || !SqlHelper.CheckIfServerIsLocalhost(connectionToMasterDb))
                        {
                            var copyToTempResult = CopyToTemp(connectionToMasterDb, fileSystemBackupMedium, onLog,
                                i => progressSettings?.OnProgress?.Invoke(Convert.ToInt32(i / 2)));
                            if (!copyToTempResult.Successful)
                            {
                                return copyToTempResult;
                            }
                        }

                        result = RestoreDatabase(smoServer, settings, fileSystemBackupMedium, onLog, i => progressSettings?.OnProgress?.Invoke(fileSystemBackupMedium.CopyToTempFirst ? 50 + Convert.ToInt32(i / 2) : i));
                        if (!result.Successful)
                        {
                            return CleanupAndReturn(settings, result, onLog);
                        }
                        break;
                }

                // On the success path the drive mapped for the restore is removed before the
                // temporary files are cleaned up.
                SqlHelper.UnMapNetworkDrive(connectionToMasterDb);
                return CleanupAndReturn(settings, new OperationResult(), onLog);

            }
            catch (Exception exception)
            {
                // progressSettings may be null here, so the log callback is read again with null
                // propagation instead of using the local declared inside try.
                return CleanupAndReturn(settings, new OperationResult(exception), progressSettings?.OnLog);
            }
        }

        /// <summary>
        /// Deletes each file listed in the medium's TemporaryFiles and returns the given result
        /// unchanged, so callers can use it directly as their return value. Each file has its own
        /// try, so one failed deletion does not stop the rest and its error is dropped. The server
        /// drive unmapping and the connection close also sit inside that per-file try.
        /// </summary>
        private static OperationResult CleanupAndReturn(DatabaseRestoreSettings settings, OperationResult result, Action<LogEntry>? onLog)
        {
            LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Cleaning up after Restoreafter Restore");
            settings.BackupMedium?.TemporaryFiles?.ForEach(x =>
            {
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Removing temp file ({x})");
                try
                {
                    File.Delete(x);

                    var parent = Path.GetDirectoryName(x);
                    // EnumerateFiles only sees files directly in the folder, so a folder left with
                    // only subfolders counts as empty and is deleted together with them by the
                    // recursive delete.
                    if (parent != null && !Directory.EnumerateFiles(parent).Any())
                    {
                        LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Removing empty temp folder ({parent})");
                        Directory.Delete(parent, true);
                    }

                    SqlHelper.UnMapNetworkDrive(settings?.SqlConnection);
                    settings?.SqlConnection?.Close();

                }
                catch
                {
                    // ignored
                }
            });

            return result;
        }

        #region private restore helper methods

        /// <summary>
        /// Copies the backup into a new timestamped subfolder of the medium's TemporaryLocation.
        /// The existence check runs on this machine, so CompletePath must be reachable from here,
        /// not only from the SQL Server.
        /// </summary>
        private static OperationResult CopyToTemp(SqlConnection? sqlConnection, IBackupMedium? backupMedium, Action<LogEntry>? onLog, Action<int>? onProgress)
        {
            LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Copying Backup to Temp Folder");
            if (string.IsNullOrWhiteSpace(backupMedium.CompletePath) || !File.Exists(backupMedium.CompletePath))
            {
                return new OperationResult("Backup file could not be found");
            }

            // TempFolderName changes every second, so it is read once and the same folder is used
            // for both the path and the target file.
            var tempFolder = TempFolderName;

            // FullPath is changed on the medium itself, so later drive mapping and cleanup see the
            // subfolder: a location X becomes X\Temp_<machine>_<timestamp>.
            backupMedium.TemporaryLocation.FullPath = Path.Combine(backupMedium.TemporaryLocation.FullPath, tempFolder);
            var targetFile = Path.Combine(backupMedium.TemporaryLocation.FullPath, Path.GetFileName(backupMedium.CompletePath));

            var copySettings = new CopyFileSettings
            {
                OnPercentCompleted = progress =>
                {
                    // The copier reports its own 0–100, which is halved here before the caller
                    // scales it again.
                    onProgress?.Invoke(Convert.ToInt32(progress.Percent / 2));
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Info,
                        $"Copying {progress.Percent}% ({progress.CurrentMegaByte}MB/{progress.MegaByteTotal}MB)");
                },
                Overwrite = true
            };

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Copying ({backupMedium.CompletePath}) to ({targetFile})");

            var result = Copier.CopyMoveFiles(new List<FileToCopy>
            {
                new FileToCopy(backupMedium.CompletePath, targetFile)
            }, copySettings);

            // The target is registered before the result is checked, so cleanup also removes a
            // partly copied file after a failed copy.
            backupMedium.AddTemporaryFile(targetFile);

            if (!result.Successful)
            {
                return result.ToOperationResult();
            }

            // For a network temp folder, the folder is mapped as a drive on the SQL Server and
            // CompletePath is rebuilt as drive\Filename+FileExtension, so the server reads the
            // copy through its own drive; this relies on the copied file keeping the medium's
            // Filename and FileExtension.
            if (backupMedium.TemporaryLocation.IsNetworkLocation)
            {
                // Map Network Path on sql-server
                var operationResult = SqlHelper.MapNetworkDrive(sqlConnection, backupMedium.TemporaryLocation.FullPath.AddSlash(),
                    backupMedium.TemporaryLocation.NetworkUsername, backupMedium.TemporaryLocation.NetworkPassword, null);

                if (!operationResult.Successful)
                {
                    return operationResult;
                }

                backupMedium.CompletePath = $"{SqlHelper.TempSqlServerDrive}\\{backupMedium.Filename}{backupMedium.FileExtension}";
            }
            return new OperationResult();
        }

        /// <summary>
        /// Decompresses the archive into a new timestamped subfolder of the temporary location,
        /// registers every extracted file as temporary, including files in subfolders, and takes
        /// the first file ending in one of SqlHelper.DefaultBackupExtensions as the backup. The
        /// decompression result is returned only when such a file exists; without one the call
        /// fails with its own message whatever the decompression reported. For a network temp
        /// location, the folder holding the found file is mapped on the SQL Server and CompletePath
        /// is switched to the drive path.
        /// </summary>
        private static OperationResult ExtractArchiveBackup(SqlConnection? sqlConnection, ArchiveBackupMedium? archiveBackupMedium, Action<LogEntry>? onLog, Action<int>? onProgress)
        {
            var tempFolder = TempFolderName;
            archiveBackupMedium.TemporaryLocation.FullPath = Path.Combine(archiveBackupMedium.TemporaryLocation.FullPath, tempFolder);
            LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, $"Extracting File ({Path.GetFileName(archiveBackupMedium.ArchivePath)})");
            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Extracting to ({archiveBackupMedium.TemporaryLocation.FullPath})");
            var settings = new DeCompressorSettings
            {
                OnPercentCompleted = progress =>
                {
                    onProgress?.Invoke(progress.Percent);
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Extracting {progress.Percent}% ({progress.CurrentMegaByte}MB/{progress.MegaByteTotal}MB)");
                }
            };
            if (!string.IsNullOrWhiteSpace(archiveBackupMedium.Password))
            {
                settings.ArchivePassword = archiveBackupMedium.Password;
            }
            var operationResult = DeCompressor.DecompressFile(archiveBackupMedium.ArchivePath, archiveBackupMedium.TemporaryLocation.FullPath, settings);
            var files = Directory.GetFiles(archiveBackupMedium.TemporaryLocation.FullPath, "*.*", SearchOption.AllDirectories).ToList();
            files?.ForEach(archiveBackupMedium.AddTemporaryFile);
            // string.EndsWith(string) compares case-sensitively with the current culture, so an
            // extension in a different case than the listed one does not match.
            var resultFile = files.FirstOrDefault(x => SqlHelper.DefaultBackupExtensions.Any(x.EndsWith));
            if (resultFile != null)
            {
                archiveBackupMedium.CompletePath = resultFile;

                LogEntryHelpers.Log(onLog, LogEntry.LogType.Info,
                    $"Found backupfile ({Path.GetFileName(resultFile)})");
                if (archiveBackupMedium.TemporaryLocation.IsNetworkLocation)
                {
                    // Map Network Path on sql-server
                    var mapNetworkDriveOperationResult = SqlHelper.MapNetworkDrive(sqlConnection, Path.GetDirectoryName(archiveBackupMedium.CompletePath),
                        archiveBackupMedium.TemporaryLocation.NetworkUsername, archiveBackupMedium.TemporaryLocation.NetworkPassword, onLog);

                    if (!mapNetworkDriveOperationResult.Successful)
                    {
                        return mapNetworkDriveOperationResult;
                    }
                    archiveBackupMedium.CompletePath = $"{SqlHelper.TempSqlServerDrive}\\{archiveBackupMedium.Filename}{archiveBackupMedium.FileExtension}";
                }
                return operationResult.ToOperationResult();
            }

            return new OperationResult(false,
                $"Archive {archiveBackupMedium.ArchivePath} did not contain any backup files");
        }

        /// <summary>
        /// Adds a RelocateFile for each file in the backup's file list, so the restored data and
        /// log files get new physical paths named after the target database. Column 0 of a file row
        /// is used as the logical name and column 1 as the old physical path. The backup's database
        /// name comes from column 9 of the first header row only. Rows where either name is null
        /// get no relocation.
        /// </summary>
        private static OperationResult PrepareDatabaseFilesForRestore(Server? smoServer, DatabaseRestoreSettings? settings, Restore? restoreDB, Action<LogEntry>? onLog)
        {
            var defaultFileLocation = smoServer.DefaultFile.TrimEnd(Path.DirectorySeparatorChar);
            var fileList = restoreDB.ReadFileList(smoServer);
            var dbNameInBackup = restoreDB.ReadBackupHeader(smoServer).Rows[0].ItemArray[9] as string;

            foreach (DataRow fileRow in fileList.Rows)
            {
                var originalDbName = fileRow[0] as string;
                var oldDatabaseFileLocation = fileRow[1] as string;
                if (dbNameInBackup != null && oldDatabaseFileLocation != null)
                {
                    // The backup's database name is replaced inside the file name: backup database
                    // Shop restored as Shop_Test turns Shop_log.ldf into Shop_Test_log.ldf.
                    // Replace is case-sensitive, and a file name without the old name stays as it
                    // is.
                    var databaseFileName = Path.GetFileName(oldDatabaseFileLocation);

                    // Restore to ganz anderen Ort
                    if (!string.IsNullOrWhiteSpace(settings.PathToDiffrentDatabaseLocation))
                    {
                        // Directory.Exists checks the path from this machine, while the folder is
                        // created on the SQL Server through its connection.
                        if (!Directory.Exists(settings.PathToDiffrentDatabaseLocation))
                        {
                            SqlHelper.CreateFolder(settings.SqlConnection, settings.PathToDiffrentDatabaseLocation);
                        }

                        restoreDB.RelocateFiles.Add(
                            new RelocateFile
                            {
                                LogicalFileName = originalDbName,
                                PhysicalFileName = settings.PathToDiffrentDatabaseLocation.AddSlash() + databaseFileName.Replace(dbNameInBackup, settings.DatabaseName)
                            });
                    }
                    // Restore to db path in the default folder or on a different drive
                    else
                    {
                        // Each database gets a subfolder named after the target: a DefaultFile of
                        // D:\Data\ is trimmed to D:\Data and gives D:\Data\Shop_Test\ and then
                        // D:\Data\Shop_Test\Shop_Test.mdf.
                        var newPhysicalPath = string.IsNullOrWhiteSpace(settings.PathToDifferentDrive) ?
                                defaultFileLocation.AddSlash() + settings.DatabaseName.AddSlash() :
                                settings.PathToDifferentDrive.AddSlash() + settings.DatabaseName.AddSlash();
                        var newDatabaseFile = databaseFileName.Replace(dbNameInBackup, settings.DatabaseName);

                        var createdDirOperationResult = SqlHelper.CreateFolder(settings.SqlConnection, newPhysicalPath);

                        // A folder that cannot be created stops the preparation, so no restore
                        // runs against a missing target folder.
                        if (!createdDirOperationResult.Successful)
                        {
                            return createdDirOperationResult;
                        }

                        restoreDB.RelocateFiles.Add(new RelocateFile
                        {
                            LogicalFileName = originalDbName,
                            PhysicalFileName = $"{newPhysicalPath}{newDatabaseFile}",
                        });
                    }
                }
            }

            return new OperationResult();
        }

        /// <summary>
        /// Makes a backup on a share usable by the SQL Server. With CopyToTempFirst it copies the
        /// backup through CopyToTemp. Otherwise it maps the file's folder as a drive on the server
        /// with the medium's network credentials and rewrites CompletePath as
        /// drive\Filename+FileExtension. The existence check runs from this machine before either
        /// branch.
        /// </summary>
        private static OperationResult PrepareNetworkRestore(SqlConnection? sqlConnection, NetworkBackupMedium? networkBackupMedium, Action<LogEntry>? onLog, Action<int>? onProgress)
        {
            if (string.IsNullOrWhiteSpace(networkBackupMedium.CompletePath) || !File.Exists(networkBackupMedium.CompletePath))
            {
                return new OperationResult("Backup file could not be found");
            }

            if (networkBackupMedium.CopyToTempFirst)
            {
                // Copy Backup to Temp
                var operationResult = CopyToTemp(sqlConnection, networkBackupMedium, onLog, onProgress);
                if (!operationResult.Successful)
                {
                    return operationResult;
                }
            }
            else
            {
                // Map Network Path on sql-server
                var mapNetworkDriveOperationResult = SqlHelper.MapNetworkDrive(sqlConnection, Path.GetDirectoryName(networkBackupMedium.CompletePath),
                    networkBackupMedium.NetworkUsername, networkBackupMedium.NetworkPassword, onLog);

                if (!mapNetworkDriveOperationResult.Successful)
                {
                    return mapNetworkDriveOperationResult;
                }
                networkBackupMedium.CompletePath =
                    $"{SqlHelper.TempSqlServerDrive}\\{networkBackupMedium.Filename}{networkBackupMedium.FileExtension}";
            }
            return new OperationResult();
        }

        /// <summary>
        /// Runs the SMO restore of the medium's CompletePath into settings.DatabaseName. If a
        /// database of that name exists, OverwriteExisting drops it first; otherwise
        /// settings.DatabaseName itself is changed to carry a _yyyyMMdd_HHmmss suffix (Shop becomes
        /// Shop_&lt;date&gt;_&lt;time&gt;). Because the name is changed on settings, the file
        /// relocation and the recovery-model step both use the new name.
        /// </summary>
        private static OperationResult RestoreDatabase(Server? smoServer, DatabaseRestoreSettings? settings, IBackupMedium? backupMedium, Action<LogEntry>? onLog,
            Action<int>? onProgress)
        {
            LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Preparing Restore Job");
            if (smoServer.Databases.Contains(settings.DatabaseName))
            {
                if (settings.OverwriteExisting)
                {
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Info,
                        $"Database already exist on Server and will be overwritten");
                    var deleteDbOperationResult = SqlHelper.DeleteDatabaseIfExist(settings.SqlConnection, settings.DatabaseName);
                    if (!deleteDbOperationResult.Successful)
                    {
                        return deleteDbOperationResult;
                    }
                }
                else
                {
                    settings.DatabaseName = $"{settings.DatabaseName}_{DateTime.Now:yyyyMMdd_HHmmss}";
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Info,
                        $"Database already exist, but overwriting ist disabled. Database will be restored under ne unique name ({settings.DatabaseName})");
                }
            }

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info,
                $"Creating restore job for SQL-Server ({settings.SqlConnection.DataSource})");

            // ReplaceDatabase corresponds to WITH REPLACE, and NoRecovery false leaves the
            // database online after the restore; PercentCompleteNotification 1 raises
            // PercentComplete at every percent.
            var restoreDB = new Restore
            {
                Database = settings.DatabaseName,
                Action = RestoreActionType.Database,
                ReplaceDatabase = true,
                NoRecovery = false,
                PercentCompleteNotification = 1,
                Devices =
                {
                    new BackupDeviceItem
                    {
                        DeviceType = DeviceType.File,
                        Name = backupMedium.CompletePath
                    }
                }
            };

            restoreDB.PercentComplete += (sender, args) =>
            {
                onProgress?.Invoke(args.Percent);
                if (!string.IsNullOrWhiteSpace(args.Message))
                {
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, args.Message);
                }
            };

            // args.Error holds the server's completion message, which is logged as information.
            restoreDB.Complete += delegate (object sender, ServerMessageEventArgs args)
            {
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, args.Error.Message);
            };

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, "Preparing database files for restore");
            // Relocations must be in RelocateFiles before SqlRestore runs, and a failed folder
            // creation returns here before any restore starts.
            var operationResult = PrepareDatabaseFilesForRestore(smoServer, settings, restoreDB, onLog);

            if (!operationResult.Successful)
            {
                return operationResult;
            }

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Subject, "Starting Restore on SQL-Server");

            restoreDB.SqlRestore(smoServer);

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, "Setting Recovery Model to simple");
            // The collection is refreshed first, so it holds the database the restore just created;
            // the new model takes effect with Alter.
            smoServer.Databases.Refresh();
            var restoredDatabase = smoServer.Databases[settings.DatabaseName];
            restoredDatabase.RecoveryModel = RecoveryModel.Simple;
            restoredDatabase.Alter();

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, "Closing Connections");
            // Only settings.SqlConnection, used for the SqlHelper calls, is closed here; the SMO
            // server's own connection is left as it is.
            if (settings.SqlConnection.State == System.Data.ConnectionState.Open)
            {
                settings.SqlConnection.Close();
            }

            return new OperationResult();
        }

        #endregion

        #region private backup helper methods

        /// <summary>
        /// Builds a name such as Temp_&lt;machine&gt;_yyyyMMddHHmmss from the machine name and the
        /// time to the second, so each read may differ from the previous one and two runs on one
        /// machine within the same second share a folder.
        /// </summary>
        private static string TempFolderName => $"Temp_{Environment.MachineName}_{DateTime.Now:yyyyMMddHHmmss}";

        #endregion

        #endregion
    }
}
