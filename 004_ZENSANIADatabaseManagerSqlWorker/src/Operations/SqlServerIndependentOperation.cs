/*
 * Runs the helper library's version-independent backup and restore of one SQL Server database on
 * behalf of a task runtime. Each public entry point stores its task in a field, builds a
 * connection with a 3600 timeout argument, times the private worker, and turns any exception into
 * a failed OperationResult after logging the whole exception chain. The workers give
 * IndependendBackupper two callbacks: log entries go to the runtime's status or log, and percent
 * values go into the task's PercentCompleted. A backup can drop the source database afterwards,
 * and a failed restore drops the database it created, found through the _restoreSettings field.
 */
using System.Diagnostics;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper;
using ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Model;
using static ZENSANIA.SqlServerAndDatabaseHelper.Model.Enums;
using Microsoft.Data.SqlClient;
using ZENSANIA.DatabaseManager.Contracts;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations;

public class SqlServerIndependentBackupOperation
{
    /// <summary>
    /// The private overload reads every input from this field, so the public method has to set it
    /// before calling it.
    /// </summary>
    private SqlVersionindependentBackupTask _currentTask;
    private readonly ITaskRuntime SqlWorker;

    public SqlServerIndependentBackupOperation(ITaskRuntime sqlWorker)
    {
        this.SqlWorker = sqlWorker;
    }

    /// <inheritdoc />
    public OperationResult BackupDatabase(SqlVersionindependentBackupTask backupDatabaseTaskTask)
    {
        try
        {
            _currentTask = backupDatabaseTaskTask;
            //Building Connection
            var sqlConnection = new SqlHelper()
                .BuildSqlConnection(backupDatabaseTaskTask.ServerSetting, null, false, 3600);

            // Only the worker call is timed; connection building is outside the measurement.
            var sw = new Stopwatch();
            sw.Start();

            var result = BackupDatabase(sqlConnection);
            sw.Stop();
            // A failed result is returned unchanged and without the timing line.
            if(!result.Successful) return result;
            SqlWorker.WriteLogLine($"Job finished in {sw.Elapsed:g}");
            // Success returns a fresh default OperationResult rather than the worker's result.
            return new OperationResult();
        }
        catch (Exception e)
        {
            SqlWorker.WriteLogLine(e.GetAllExceptionmessages());
            return new OperationResult(e, false);
        }
    }


    private OperationResult BackupDatabase(SqlConnection con)
    {
        // 60 * 60 * 12 = 43200 seconds, i.e. twelve hours, so long SMO statements on large
        // databases are not cut off.
        var serverConn = new Microsoft.SqlServer.Management.Common.ServerConnection(con)
        {
            StatementTimeout = 60 * 60 * 12
        };
        var server = new Microsoft.SqlServer.Management.Smo.Server(serverConn);
        // The database is checked before anything is written; a missing one yields a failed result
        // with a message and no file.
        if (!server.Databases.Contains(_currentTask.DatabaseName))
            return new OperationResult(false,
                $"Database {_currentTask.DatabaseName} does not exist anymore");
        // The file name is the destination folder plus BackupFilename plus .inbak; e.g. D:\Backups
        // and Sales give D:\Backups\Sales.inbak, the name the restore looks for.
        var independentBackupSettings = new IndependentSqlBackupSettings(Path.Combine(_currentTask.Destination.FilePath, $"{_currentTask.BackupFilename}.inbak"), con, _currentTask.DatabaseName);

        // Without ExcludeSettings the exclude properties stay as the settings constructor left
        // them.
        if (_currentTask.ExcludeSettings != null)
        {
            // DefaultExcludes leaves the matching rule to the helper; the other values share the helper's numbers.
            independentBackupSettings.ExcludeTablesStringType = _currentTask.ExcludeSettings.StringType == Contracts.Model.ExcludeStringType.DefaultExcludes ? null : (ExcludeStringType)_currentTask.ExcludeSettings.StringType;
            independentBackupSettings.ExcludeTablesString = _currentTask.ExcludeSettings.ExcludeString;
        }
        // Info, Success, Warning and Error entries go to the runtime log and Progress entries to
        // its status line; other types are ignored. The second callback writes each percent value
        // straight into the task.
        var result = new IndependendBackupper(entry =>
        {
            switch (entry.Type)
            {
                case LogEntry.LogType.Info:
                case LogEntry.LogType.Success:
                case LogEntry.LogType.Warning:
                case LogEntry.LogType.Error:
                    SqlWorker.WriteLogLine(entry.Message);
                    break;
                case LogEntry.LogType.Progress:
                    SqlWorker.SetNewStatus(entry.Message);
                    break;
                default:
                    break;
            }
        }, i =>
        {
            _currentTask.PercentCompleted = i;
        }).Backup(independentBackupSettings);
        if(!result.Successful) return result;
        // The source database is dropped only when the backup succeeded and the task asks for it.
        if (_currentTask.DeleteDatabaseAfter)
        {
            SqlServerAndDatabaseHelper.Helper.SqlHelper.DeleteDatabaseIfExist(con, _currentTask.DatabaseName);
        }
        return new OperationResult();
    }

}

public class SqlServerIndependentRestoreOperation
{
    private SqlVersionindependentRestoreTask _currentTask;

    /// <summary>
    /// Settings of the running restore; their DatabaseName is the database the restore creates
    /// (renamed when the target exists and overwriting is off), or null before it starts.
    /// </summary>
    private IndependentSqlRestoreSettings _restoreSettings;

    private readonly ITaskRuntime SqlWorker;

    public SqlServerIndependentRestoreOperation(
        ITaskRuntime sqlWorker)
    {
        this.SqlWorker = sqlWorker;
    }

    /// <inheritdoc />
    public OperationResult RestoreDatabase(SqlVersionindependentRestoreTask restoreTask)
    {
        try
        {
            _currentTask = restoreTask;

            var sqlConnection = new SqlHelper()
                .BuildSqlConnection(restoreTask.ServerSetting, null, false, 3600);

            var sw = new Stopwatch();
            sw.Start();
            
            // The worker sets _restoreSettings before the restore runs, so the cleanup below can
            // see the target name even after a failure.
            var result = RestoreDatabase(sqlConnection);

            sw.Stop();

            // On failure the database the restore created is dropped; an existing database kept
            // under its own name (OverwriteExisting false) is left alone.
            if (!result.Successful)
            {
                // l÷sche  angelegte DB
                if (_restoreSettings?.DatabaseName != null)
                {
                    // The connection built above is reused for the drop, and the name comes from
                    // the settings, not from the task.
                    ZENSANIA.SqlServerAndDatabaseHelper.Helper.SqlHelper
                        .DeleteDatabaseIfExist(sqlConnection, _restoreSettings.DatabaseName);
                }
                // After cleanup the worker's failed result is passed back unchanged.
                return result;
            }

            SqlWorker.WriteLogLine($"Job finished in {sw.Elapsed:g}");


            return new OperationResult();
        }
        catch (Exception e)
        {
            // Exceptions from the worker skip the cleanup above: the exception chain is logged and
            // wrapped in a failed result.
            SqlWorker.WriteLogLine(e.GetAllExceptionmessages());
            return new OperationResult(e, false);
        }
    }



    /// <summary>
    /// Restores a database
    /// </summary>
    private OperationResult RestoreDatabase(SqlConnection connection)
    {
        // The task's FileName carries no extension; .inbak is appended, matching the name the
        // backup operation writes.
        string backupFilePath = Path.Combine(_currentTask.BackupFile.FilePath, $"{_currentTask.BackupFile.FileName}.inbak");
        // A missing file fails before any settings are built or any restore starts.
        if (!File.Exists(backupFilePath))
            return new OperationResult(false, "Backupfile does not exist anymore.");

        // Same routing as the backup: Progress goes to the status line, the four log types go to
        // the log, and percent values go into the task.
        var IndependendBackupper = new IndependendBackupper(entry =>
        {
            switch (entry.Type)
            {
                case LogEntry.LogType.Progress:
                    this.SqlWorker.SetNewStatus(entry.Message);
                    break;
                case LogEntry.LogType.Info:
                case LogEntry.LogType.Success:
                case LogEntry.LogType.Warning:
                case LogEntry.LogType.Error:
                    this.SqlWorker.WriteLogLine(entry.Message);
                    break;
                default:
                    break;
            }
        }, i =>
        {
            _currentTask.PercentCompleted = i;
        });
        // Overwrite behaviour and both alternative file locations come straight from the task.
        IndependentSqlRestoreSettings restoreSettings =
             new IndependentSqlRestoreSettings(backupFilePath, connection, _currentTask.DatabaseName)
             {
                 OverwriteExisting = _currentTask.OverwriteExisting,
                 PathToDifferentDatabaseDrive = _currentTask.PathToDifferentDrive,
                 PathToDifferentDatabaseLocation = _currentTask.PathToDiffrentDatabaseLocation
             };
        // Stored before Restore runs, because the public method needs it for cleanup whether
        // Restore returns a failure or throws.
        _restoreSettings = restoreSettings;
        if (_currentTask.ExcludeSettings != null)
        {
            // DefaultExcludes leaves the matching rule to the helper; the other values share the helper's numbers.
            restoreSettings.ExcludeTablesStringType = _currentTask.ExcludeSettings.StringType == Contracts.Model.ExcludeStringType.DefaultExcludes ? null : (ExcludeStringType)_currentTask.ExcludeSettings.StringType;
            restoreSettings.ExcludeTablesString = _currentTask.ExcludeSettings.ExcludeString;
        }
        var result = IndependendBackupper.Restore(restoreSettings);
        if (!result.Successful)
        {
            // An archive refused before the database was created leaves the existing database in
            // place, so there is nothing to drop.
            if (IndependendBackupper.Context.Database == null) _restoreSettings = null;
            return result;
        }
        // The login option of the restore dialog, as after a regular restore (RestoreOperation).
        if (_currentTask.CreateUser != Contracts.Model.ZensaniaUserCreationType.None)
        {
            // The login name and password are fixed values. SetOwnerForDatabase gets true only for
            // CreateAndSetAsOwner and false for any other non-None value, and it uses the
            // settings' database name, which may differ from the task's. Both helpers report their
            // log entries through WriteToRuntime.
            SqlServerAndDatabaseHelper.Helper.SqlHelper.CreateUserOnServer(connection, "ZENSANIA", "PASSWORD_PLACEHOLDER", false, entry => entry.WriteToRuntime(SqlWorker));
            SqlServerAndDatabaseHelper.Helper.SqlHelper.SetOwnerForDatabase(connection, restoreSettings.DatabaseName, "ZENSANIA",
                _currentTask.CreateUser == Contracts.Model.ZensaniaUserCreationType.CreateAndSetAsOwner, entry => entry.WriteToRuntime(SqlWorker));
        }
        return new OperationResult();
    }
}
