/*
 * Restores a database from a local backup file, a zip archive or a network share by handing
 * settings to DatabaseBackupHelper. Afterwards it can create a server login and make it the
 * database owner. RestoreDatabase stores the task in _currentTask, and CreateBackupMedium and
 * ExecuteAfterRestoreOptions read it from there, so it must be set before either runs. Progress
 * and log entries from the helper are forwarded to the task and to the runtime.
 */
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DataTransfer.DTO.Common;
using System.Diagnostics;
using ZENSANIA.SqlServerAndDatabaseHelper.DatabaseBackupHelper;
using ZENSANIA.SqlServerAndDatabaseHelper.DatabaseBackupHelper.Model;
using ZENSANIA.SqlServerAndDatabaseHelper.Model;
using Microsoft.Data.SqlClient;
using System;
using CreateUserType = ZENSANIA.DatabaseManager.Contracts.Model.ZensaniaUserCreationType;
using ServerSqlHelper = ZENSANIA.SqlServerAndDatabaseHelper.Helper.SqlHelper;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations;

public class RestoreOperation
{
    private readonly ITaskRuntime SqlWorker;
    /// <summary>
    /// Overwritten by every RestoreDatabase call and read by the private methods instead of a
    /// passed-in task.
    /// </summary>
    private RestoreDatabaseTask _currentTask;
    private const string UserName = "ZENSANIA";

    private List<string> _knownDbExtensions = [".bak", ".dat"];
    private readonly List<string> _knownArchiveExtensions = [".zip"];

    public RestoreOperation(ITaskRuntime sqlWorker)
    {
        SqlWorker = sqlWorker;
    }
    public OperationResult RestoreDatabase(RestoreDatabaseTask restoreDatabaseTask)
    {
        try
        {
            _currentTask = restoreDatabaseTask;

            var sqlHelper = new SqlHelper();
            // Passes 3600 as commandTimeout for the one connection that both the restore and the
            // after-restore steps use.
            var sqlConnection = sqlHelper.BuildSqlConnection(restoreDatabaseTask.ServerSetting, commandTimeout: 3600);

            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // The helper renames the database in these settings when it exists and overwriting is off.
            var restoreSettings = new DatabaseRestoreSettings(sqlConnection, _currentTask.DatabaseName,
                CreateBackupMedium(_currentTask))
            {
                OverwriteExisting = _currentTask.OverwriteExisting,
                PathToDifferentDrive = _currentTask.PathToDifferentDrive,
                PathToDiffrentDatabaseLocation = _currentTask.PathToDiffrentDatabaseLocation
            };
            var operationResult = DatabaseBackupHelper.RestoreDatabase(restoreSettings, new OperationProgressSettings
            {
                OnProgress = i => { _currentTask.PercentCompleted = i; },
                OnLog = entry => { entry.WriteToRuntime(SqlWorker); },

            });

            stopwatch.Stop();

            // A failed restore returns the helper's result unchanged. No user is created, no
            // finish line is logged and TaskState is not set to Error on this path.
            if (!operationResult.Successful)
                return operationResult;


            // restoreSettings.DatabaseName is used instead of the task's name, so the user and
            // owner apply to the database that was actually restored.
            ExecuteAfterRestoreOptions(sqlConnection, restoreSettings.DatabaseName);

            SqlWorker.WriteLogLine($"Job finished in {stopwatch.Elapsed:g}");
            return new OperationResult();
        }
        catch (Exception ex)
        {
            SqlWorker.WriteLogLine(ex.GetAllExceptionmessages());
            SqlWorker.ActiveTask.TaskState = TaskState.Error;
            return new OperationResult(ex);
        }
    }

    private IBackupMedium CreateBackupMedium(RestoreDatabaseTask currentTask)
    {
        IBackupMedium backupMedium = null;

        // Checks run in order: a .zip extension wins even on a network path, then network paths,
        // then local files. The comparison is an exact string match, so .ZIP, for example, falls
        // through to the other branches.
        if (_currentTask.BackupFile.FileExtension == ".zip")
        {
            backupMedium = new ArchiveBackupMedium(currentTask.BackupFile.FullPath) { Password = currentTask.ArchivePassword };
        }

        else if (_currentTask.BackupFile.IsNetworkPath)
        {
            // The network credentials come from the backup file entry itself.
            backupMedium = new NetworkBackupMedium(_currentTask.BackupFile?.FullPath)
            {
                NetworkUsername = _currentTask.BackupFile?.WindowsUsername,
                NetworkPassword = _currentTask.BackupFile?.WindowsPassword,
                CopyToTempFirst = _currentTask.CopyToTempFirst
            };
        }
        else
        {
            backupMedium = new FileSystemBackupMedium(_currentTask.BackupFile.FullPath)
            {
                CopyToTempFirst = _currentTask.CopyToTempFirst,


            };
        }

        // Without a TempPath, TemporaryLocation is not set here. With one, that path's network
        // flag and credentials are passed on.
        if (_currentTask.TempPath != null)
        {
            backupMedium.TemporaryLocation = new TemporaryLocation()
            {
                FullPath = _currentTask.TempPath.FullPath,
                NetworkUsername = _currentTask.TempPath.WindowsUsername,
                NetworkPassword = _currentTask.TempPath.WindowsPassword,
                IsNetworkLocation = _currentTask.TempPath.IsNetworkPath
            };
        }

        return backupMedium;
    }

    private void ExecuteAfterRestoreOptions(SqlConnection sqlConnection, string databaseName)
    {
        // Only Create and CreateAndSetAsOwner do anything; any other value leaves the server
        // unchanged. The two cases differ only in the flag passed to SetOwnerForDatabase.
        switch (_currentTask.CreateUser)
        {

            case CreateUserType.Create:
                // The user is created before the owner is set, because the owner step names that
                // user.
                ServerSqlHelper.CreateUserOnServer(sqlConnection, UserName, "PASSWORD_PLACEHOLDER", false, entry =>
                {
                    entry.WriteToRuntime(SqlWorker);
                });

                ServerSqlHelper.SetOwnerForDatabase(sqlConnection, databaseName, UserName, false, entry =>
                {
                    entry.WriteToRuntime(SqlWorker);
                });

                break;
            case CreateUserType.CreateAndSetAsOwner:
                ServerSqlHelper.CreateUserOnServer(sqlConnection, UserName, "PASSWORD_PLACEHOLDER", false, entry =>
                {
                    entry.WriteToRuntime(SqlWorker);
                });

                ServerSqlHelper.SetOwnerForDatabase(sqlConnection, databaseName, UserName, true, entry =>
                {
                    entry.WriteToRuntime(SqlWorker);
                });

                break;
        }
    }
}
