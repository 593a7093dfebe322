/*
 * Switches one named database to the simple recovery model and shrinks each of its log files,
 * logging each file's size before and after. The public TruncateLog stores the task, builds a
 * connection, times the private worker and logs the duration. Any exception is logged with its
 * inner chain, marks the runtime's active task as Error and becomes a failed result. The worker
 * reads the database name from the stored task, so the field must be set first.
 */
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DataTransfer.DTO.Common;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using ZENSANIA.DatabaseManager.Contracts;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using System.Diagnostics;
using DatabaseFile = Microsoft.SqlServer.Management.Smo.DatabaseFile;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations;

public class TruncateLogOperation
{

    private readonly ITaskRuntime SqlWorker;
    private TruncateLogTask _currentTask;

    public TruncateLogOperation(ITaskRuntime sqlWorker)
    {
        this.SqlWorker = sqlWorker;
    }

    /// <inheritdoc />
    public OperationResult TruncateLog(TruncateLogTask restoreDatabaseTaskTask)
    {
        try
        {
            _currentTask = restoreDatabaseTaskTask;
            //Building Connection
            var sqlConnection = new SqlHelper()
                .BuildSqlConnection(restoreDatabaseTaskTask.ServerSetting);


            var sw = new Stopwatch();
            sw.Start();

            TruncateLog(sqlConnection);
            sw.Stop();

            SqlWorker.WriteLogLine($"Job finished in {sw.Elapsed:g}");


            // The worker returns nothing, so success is reported whenever no exception was thrown.
            return new OperationResult();
        }
        catch (Exception e)
        {
            this.SqlWorker.WriteLogLine(e.GetAllExceptionmessages());
            this.SqlWorker.ActiveTask.TaskState = TaskState.Error;
            return new OperationResult(e, false);
        }
    }

    private void TruncateLog(SqlConnection sqlConnection)
    {
        SqlWorker.SetNewStatus("Truncating Log File(s)");
        var serverConnection = new Microsoft.SqlServer.Management.Common.ServerConnection(sqlConnection);
        var server = new Microsoft.SqlServer.Management.Smo.Server(serverConnection);

        // Single throws when no database, or more than one, has exactly this name, and the
        // caller's catch turns that into an error.
        var restoreDatabase = server.Databases.OfType<Database>()
            .Single(d => d.Name == _currentTask.DatabaseName);
        // Alter sends the recovery model change to the server; under simple recovery inactive log
        // space is released at checkpoints, which gives the truncate-only shrink room to work.
        restoreDatabase.RecoveryModel = RecoveryModel.Simple;
        restoreDatabase.Alter();
        // Shrink
        foreach (LogFile logfile in restoreDatabase.LogFiles)
        {
            // LogFile.Size is in kilobytes, so it is multiplied by 1024 first; e.g. 2048 becomes
            // 2097152 bytes and prints "2 MB".
            SqlWorker.WriteLogLine($"Shrinking file {logfile.FileName} ({(logfile.Size * 1024d).ToReadableFilesize()})");
            logfile.Shrink(1, ShrinkMethod.TruncateOnly);
            // Refresh reloads the file's properties so the next line shows the size after
            // shrinking rather than the cached one.
            logfile.Refresh();
            SqlWorker.WriteLogLine($"Successfully shrinked file to (" + (logfile.Size * 1024d).ToReadableFilesize() + ")");
        }

        // Closes the connection built by the caller once all log files are handled.
        sqlConnection.Close();
    }
}
