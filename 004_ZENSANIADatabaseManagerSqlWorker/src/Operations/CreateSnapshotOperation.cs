/*
 * Creates a snapshot of a named source database. It works through a connection to master and an
 * SMO Server on that connection. It first checks that the source exists and that the snapshot name
 * is free, and can optionally kill the source's connections. It then reads the source's data files
 * and runs the generated create command. CreateSnapshot times the work. On any exception it logs
 * the error, marks the active task as ErrorOccured and returns a failed result.
 */
using System.Diagnostics;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations;

public class CreateSnapshotOperation
{
	private readonly ITaskRuntime SqlWorker;

	public CreateSnapshotOperation(ITaskRuntime sqlWorker)
	{
		SqlWorker = sqlWorker;
	}

	public OperationResult CreateSnapshot(CreateSnapshotTask task)
	{
		try
		{
			var sw = new Stopwatch();

			sw.Start();
			CreateSnapshotInternal(task);
			sw.Stop();
			SqlWorker.WriteLogLine($"Job finished in {sw.Elapsed:g}");

			return new OperationResult();
		}
		catch (Exception ex)
		{
			SqlWorker.WriteLogLine(ex.GetAllExceptionmessages());
			SqlWorker.ActiveTask.TaskState = Contracts.Model.TaskState.ErrorOccured;

			return new OperationResult(ex, false);
		}
	}

	private void CreateSnapshotInternal(CreateSnapshotTask task)
	{
		using var connection = SnapshotOperationHelper.BuildMasterConnection(task.ServerSetting);
		connection.Open();

		// StatementTimeout is in seconds, so SMO commands on this connection may run for up to 12
		// hours.
		var serverConnection = new ServerConnection(connection)
		{
			StatementTimeout = 43200
		};

		var server = new Server(serverConnection);
		// Both existence checks run before connections are killed or anything is created, so a
		// missing source or a taken snapshot name fails the task with no side effects.
		if (!server.Databases.Contains(task.DatabaseName))
		{
			throw new InvalidOperationException($"Database {task.DatabaseName} does not exist.");
		}

		if (server.Databases.Contains(task.SnapshotDatabaseName))
		{
			throw new InvalidOperationException($"Snapshot database {task.SnapshotDatabaseName} already exists.");
		}

		if (task.KillOpenConnections)
		{
			SqlWorker.SetNewStatus("Killing source database connections");
			SnapshotOperationHelper.KillConnections(server, task.DatabaseName);
		}

		SqlWorker.SetNewStatus("Reading source database files");
		// The data file list feeds BuildSnapshotCreateCommand; an empty or null list stops the
		// task before any command is sent.
		var dataFiles = SnapshotOperationHelper.GetDataFiles(connection, task.DatabaseName);

		if (dataFiles is null or { Count: 0 })
		{
			throw new InvalidOperationException($"Database {task.DatabaseName} has no data files.");
		}

		SqlWorker.SetNewStatus("Creating database snapshot");
		var command = SnapshotOperationHelper.BuildSnapshotCreateCommand(task.DatabaseName, task.SnapshotDatabaseName, dataFiles);
		SnapshotOperationHelper.ExecuteNonQuery(connection, command);
		// Progress jumps straight to 100 because the snapshot is made by a single command.
		SqlWorker.ActiveTask.PercentCompleted = 100;
		SqlWorker.WriteLogLine($"Snapshot {task.SnapshotDatabaseName} created for database {task.DatabaseName}.");
	}

}
