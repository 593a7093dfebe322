/*
 * Copies one database from a source SQL Server to a destination server through a full backup to a
 * file and a restore from that file. MoveDatabase builds a temporary backup path and backs up on
 * the source. It then picks the destination name, either adding a timestamp suffix or dropping the
 * existing database. It relocates the data and log files, restores, switches the recovery model to
 * Simple and can drop the source. The backup path lives in a field so that Cleanup can delete its
 * folder after success and from the catch. Backup progress fills 0–50 percent and restore progress
 * fills 50–100.
 */
using System.Data;
using System.Diagnostics;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DataTransfer.DTO.Common;
using System.IO;
using Microsoft.SqlServer.Management.Smo;
using System;
using Microsoft.SqlServer.Management.Common;
using System.Linq;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations;

public class MoveDatabaseToServerOperation
{
    private readonly ITaskRuntime SqlWorker;
    /// <summary>
    /// Set in MoveDatabase before the backup starts. Cleanup deletes its parent folder recursively,
    /// so that folder must belong to this run alone.
    /// </summary>
    private string _tempDatabasePath;

    public MoveDatabaseToServerOperation(ITaskRuntime sqlWorker)
    {
        SqlWorker = sqlWorker;
    }

    public OperationResult MoveDatabaseToServer(MoveDatabaseToServerTask moveDatabaseToServerTask)
    {
        try
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            MoveDatabase(moveDatabaseToServerTask);

            stopwatch.Stop();
            SqlWorker.WriteLogLine($"Job finished in {stopwatch.Elapsed:g}");

            return new OperationResult();
        }
        catch (Exception ex)
        {
            SqlWorker.WriteLogLine(ex.GetAllExceptionmessages());
            // Cleanup removes any partial backup folder and swallows its own errors, so the
            // original exception still reaches the returned result.
            Cleanup();
            return new OperationResult(ex);
        }
    }

    private void MoveDatabase(MoveDatabaseToServerTask task)
    {
        var sqlHelper = new SqlHelper();

        var sourceDbConnection = sqlHelper.BuildSqlConnection(task.ServerSetting);
        var destinationDbConnection = sqlHelper.BuildSqlConnection(task.DestinationServer);

        // The source check uses task.DatabaseName, while the default destination name and the
        // original name below come from task.Database.Name.
        if (!SqlChecks.CheckIfDatabaseExists(sourceDbConnection, task.DatabaseName))
        {
            throw new Exception(@$"Error: Source database {task.DatabaseName} was not found!");
        }


        var destinationDatabaseName = string.IsNullOrWhiteSpace(task.DestinationDatabaseName) ? task.Database.Name : task.DestinationDatabaseName;
        var databaseOriginalName = task.Database.Name;
        // StatementTimeout is 43200 seconds, i.e. 12 hours, so SMO's statement timeout does not
        // cut off a long backup or restore.
        var sourceServer = new Server(new ServerConnection(sourceDbConnection) { StatementTimeout = 43200 });
        var destinationServer = new Server(new ServerConnection(destinationDbConnection) { StatementTimeout = 43200 });

        // The folder name joins a timestamp, the machine name and at most the first 20 characters
        // of TaskDescription. A 35-character description is cut to 20, while a 12-character one is
        // kept whole. The file inside is named OriginalName.bak.
        _tempDatabasePath = Path.Combine(task.TempPath.FullPath, $"{DateTime.Now:yyyyMMddHHmmss}-{Environment.MachineName}-DBTransfer-{task.TaskDescription[..(task.TaskDescription.Length >= 20 ? 20 : task.TaskDescription.Length)]}", $"{databaseOriginalName}.bak");
        // Existence is checked under the destination name, which may differ from the source name.
        var destinationIsExistingDb = SqlChecks.CheckIfDatabaseExists(destinationDbConnection, destinationDatabaseName);

        #region Backup
        var backup = new Backup
        {
            Database = task.DatabaseName,
            Action = BackupActionType.Database
        };
        backup.Devices.Add(new BackupDeviceItem { Name = _tempDatabasePath, DeviceType = DeviceType.File });
        backup.CompressionOption = BackupCompressionOptions.Off;
        backup.BackupSetDescription = string.IsNullOrWhiteSpace(task.TaskDescription) ? task.DatabaseName : task.TaskDescription;
        backup.BackupSetName = task.DatabaseName;
        backup.MediaName = task.DatabaseName;
        backup.PercentComplete += (sender, args) =>
        {
            // Backup progress is halved into 0–50; for example, 45 percent becomes 22 through
            // integer division.
            SqlWorker.ActiveTask.PercentCompleted = args.Percent / 2;
            if (!string.IsNullOrWhiteSpace(args.Message))
                SqlWorker.WriteLogLine(args.Message);
        };
        SqlWorker.SetNewStatus("Backup Database");
        backup.Complete += (sender, args) => { SqlWorker.WriteLogLine(args.Error.Message); };

        // The folder is created through the source connection because the source server, not this
        // process, writes the backup file.
        sqlHelper.CreateFolder(sourceDbConnection, Path.GetDirectoryName(_tempDatabasePath));

        backup.SqlBackup(sourceServer);
        #endregion

        #region restore

        // Without overwrite, the existing destination database is kept and the restore gets a new
        // name; for example, Shop becomes Shop_yyyyMMdd_HHmmss with the current time filled in.
        if (destinationIsExistingDb && !task.OverwriteExistingOnDestination)
        {
            SqlWorker.SetNewStatus("Setting Databasename");
            destinationDatabaseName = $"{destinationDatabaseName}_{DateTime.Now:yyyyMMdd_HHmmss}";
            SqlWorker.WriteLogLine($"Database already {databaseOriginalName} exists, replacing is deactivated. New Databasename is {destinationDatabaseName}");
        }
        if (destinationIsExistingDb && task.OverwriteExistingOnDestination)
        {
            SqlWorker.SetNewStatus("Replace activated -> Deleting existing Database");
            // Sessions are killed before the drop because a database that is in use cannot be
            // dropped.
            destinationServer.KillAllProcesses(destinationDatabaseName);
            destinationServer.KillDatabase(destinationDatabaseName);
        }

        var restore = new Restore
        {
            Database = destinationDatabaseName,
            Action = RestoreActionType.Database,
            ReplaceDatabase = true,
            NoRecovery = false,
            PercentCompleteNotification = 1,
        };
        restore.Devices.Add(new BackupDeviceItem { DeviceType = DeviceType.File, Name = _tempDatabasePath });

        restore.PercentComplete += (sender, args) =>
        {
            // Restore progress maps to 50–100; for example, 40 percent becomes 70.
            SqlWorker.ActiveTask.PercentCompleted = 50 + (args.Percent / 2);

            if (!string.IsNullOrWhiteSpace(args.Message))
                SqlWorker.WriteLogLine(args.Message);
        };
        restore.Complete += (sender, args) => { SqlWorker.WriteLogLine(args.Error.Message); };

        var defaultFilePath = destinationServer.DefaultFile.TrimEnd(Path.DirectorySeparatorChar);
        DataTable? logicalFileNameDataTable = restore.ReadFileList(destinationServer);
        DataTable headerDataTable = restore.ReadBackupHeader(destinationServer);
        // The tenth column of the first backup-header row is taken as the backed-up database's
        // name. That text is replaced in each physical file name below.
        string originDatabaseName = headerDataTable.Rows[0].ItemArray[9] as string;

        foreach (DataRow row in logicalFileNameDataTable.Rows)
        {
            var databaseLogicalName = row[0] as string;
            var physicalFileName = row[1] as string;

            // If a row has no physical name, or the header gives no name, that file gets no
            // RelocateFile entry and is restored to the path stored in the backup.
            if (originDatabaseName != null && physicalFileName != null)
            {
                string fileName = Path.GetFileName(physicalFileName);

                if (!string.IsNullOrWhiteSpace(task.PathToDiffrentDatabaseLocation))
                {
                    sqlHelper.CreateFolder(destinationDbConnection, task.PathToDiffrentDatabaseLocation);
                    // An explicit database location puts every file directly in that folder, with
                    // no per-database subfolder.
                    restore.RelocateFiles.Add(new RelocateFile(databaseLogicalName, task.PathToDiffrentDatabaseLocation.AddSlash() + fileName.Replace(originDatabaseName, destinationDatabaseName)));
                }
                else
                {
                    // Otherwise files go to a subfolder named after the destination database,
                    // under PathToDifferentDrive or else the server's default data path. For
                    // example, origin Shop, destination Shop_Test and file Shop_log.ldf give
                    // <default>\Shop_Test\Shop_Test_log.ldf.
                    var directoryDestination = !string.IsNullOrWhiteSpace(task.PathToDifferentDrive)
                        ? task.PathToDifferentDrive.AddSlash() + destinationDatabaseName.AddSlash()
                        : defaultFilePath.AddSlash() + destinationDatabaseName.AddSlash();

                    var destinationFilename = fileName.Replace(originDatabaseName, destinationDatabaseName);
                    sqlHelper.CreateFolder(destinationDbConnection, directoryDestination);
                    restore.RelocateFiles.Add(new RelocateFile(databaseLogicalName, directoryDestination + destinationFilename));
                }
            }
        }

        SqlWorker.SetNewStatus("Restoring Database");
        restore.SqlRestore(destinationServer);

        // The collection is refreshed so it holds the restored database; the model takes effect
        // with Alter.
        destinationServer.Databases.Refresh();
        var destinationDatabase = destinationServer.Databases[destinationDatabaseName];
        destinationDatabase.RecoveryModel = RecoveryModel.Simple;
        destinationDatabase.Alter();

        if (task.DeleteSource)
        {
            SqlWorker.SetNewStatus("Deleting source activated -> Deleting source Database");
            // The source is dropped only after the restore and Alter have succeeded, because any
            // earlier exception leaves this method first.
            sourceServer.KillAllProcesses(databaseOriginalName);
            sourceServer.KillDatabase(databaseOriginalName);
        }

        sqlHelper.UnmapNetworkDrive(sourceDbConnection);
        sqlHelper.UnmapNetworkDrive(destinationDbConnection);

        sourceDbConnection.Close();
        destinationDbConnection.Close();

        Cleanup();

        #endregion
    }

    private void Cleanup()
    {
        try
        {
            // Any failure here is ignored, including when no path has been set yet, so cleanup
            // cannot replace the operation's own result.
            Directory.Delete(Path.GetDirectoryName(_tempDatabasePath)!, true);
        }
        catch
        {
        }
    }
}
