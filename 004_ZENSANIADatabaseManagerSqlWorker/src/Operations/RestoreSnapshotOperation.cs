/*
 * Reverts a database on a SQL Server to the state held in one of its snapshots. It first checks
 * that both databases exist and can kill their connections. It then puts the database into
 * single-user mode, runs RESTORE DATABASE FROM DATABASE_SNAPSHOT and always returns the database
 * to multi-user mode. Errors are logged, set the task state to Error and come back in the result.
 */
using System;
using System.Data.Common;
using System.Diagnostics;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DataTransfer.DTO.Common;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations;

public class RestoreSnapshotOperation
{
    private readonly ITaskRuntime SqlWorker;

    public RestoreSnapshotOperation(ITaskRuntime sqlWorker)
    {
        SqlWorker = sqlWorker;
    }

    public OperationResult RestoreSnapshot(RestoreSnapshotTask task)
    {
        try
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            RestoreSnapshotInternal(task);

            stopwatch.Stop();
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

    private void RestoreSnapshotInternal(RestoreSnapshotTask task)
    {
        // The connection is disposed when the method ends, after the finally block below has used
        // it.
        using var masterConnection = SnapshotOperationHelper.BuildMasterConnection(task.ServerSetting);
        masterConnection.Open();

        var server = new Server(new ServerConnection(masterConnection) { StatementTimeout = 43200 });

        if (!server.Databases.Contains(task.DatabaseName))
        {
            throw new InvalidOperationException($"Database {task.DatabaseName} does not exist.");
        }

        if (!server.Databases.Contains(task.SnapshotDatabaseName))
        {
            throw new InvalidOperationException($"Snapshot database {task.SnapshotDatabaseName} does not exist.");
        }

        // Killing is optional; without it, SET SINGLE_USER WITH ROLLBACK IMMEDIATE below still
        // ends other sessions on the source database.
        if (task.KillOpenConnections)
        {
            SqlWorker.SetNewStatus("Killing database connections");
            SnapshotOperationHelper.KillConnections(server, task.DatabaseName);
            SnapshotOperationHelper.KillConnections(server, task.SnapshotDatabaseName);
        }

        try
        {
            SqlWorker.SetNewStatus("Setting source database to single user");
            SnapshotOperationHelper.ExecuteNonQuery(masterConnection, $"ALTER DATABASE {SnapshotOperationHelper.EscapeIdentifier(task.DatabaseName)} SET SINGLE_USER WITH ROLLBACK IMMEDIATE;");

            SqlWorker.SetNewStatus("Restoring database from snapshot");
            // The database name is escaped as an identifier, but the snapshot name goes in as a
            // quoted string literal, so it is escaped as a literal.
            SnapshotOperationHelper.ExecuteNonQuery(masterConnection, $"RESTORE DATABASE {SnapshotOperationHelper.EscapeIdentifier(task.DatabaseName)} FROM DATABASE_SNAPSHOT = '{SnapshotOperationHelper.EscapeLiteral(task.SnapshotDatabaseName)}';");
        }
        finally
        {
            SqlWorker.SetNewStatus("Setting source database to multi user");
            // Runs even when the restore throws, so a failure does not leave the database in
            // single-user mode. An exception thrown here replaces the original one.
            SnapshotOperationHelper.ExecuteNonQuery(masterConnection, $"ALTER DATABASE {SnapshotOperationHelper.EscapeIdentifier(task.DatabaseName)} SET MULTI_USER;");
        }

        // Reached only on success, so a failed restore never sets 100 percent.
        SqlWorker.ActiveTask.PercentCompleted = 100;
        SqlWorker.WriteLogLine($"Database {task.DatabaseName} restored from snapshot {task.SnapshotDatabaseName}.");
    }
}
