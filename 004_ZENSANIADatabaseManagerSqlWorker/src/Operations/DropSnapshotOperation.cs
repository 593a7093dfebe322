/*
 * Drops database snapshots: either the single snapshot named in the task or, when that name is
 * blank, the snapshots SnapshotOperationHelper lists for the source database. Each snapshot can
 * have its connections killed first; it is then dropped and progress is updated. DropSnapshot
 * times the work. On any exception it logs the error, marks the active task as ErrorOccured and
 * returns a failed result.
 */
using System.Diagnostics;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations;

public class DropSnapshotOperation
{
	private readonly ITaskRuntime SqlWorker;

	public DropSnapshotOperation(ITaskRuntime sqlWorker)
	{
		SqlWorker = sqlWorker;
	}

	public OperationResult DropSnapshot(DropSnapshotTask task)
	{
		try
		{
			var sw = new Stopwatch();

			sw.Start();
			DropSnapshotInternal(task);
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

	private void DropSnapshotInternal(DropSnapshotTask task)
	{
		using var connection = SnapshotOperationHelper.BuildMasterConnection(task.ServerSetting);
		connection.Open();

		var serverConnection = new ServerConnection(connection)
		{
			StatementTimeout = 43200
		};

		var server = new Server(serverConnection);
		var snapshots = GetSnapshots(task, connection);

		// A null or empty list throws, which the catch in DropSnapshot reports as a failed task.
		if (snapshots is null or { Count: 0 })
		{
			throw new InvalidOperationException($"No snapshots were found for database {task.DatabaseName}.");
		}

		for (var index = 0; index < snapshots.Count; index++)
		{
			var snapshot = snapshots[index];

			SqlWorker.SetNewStatus($"Dropping snapshot {snapshot}");

			if (task.KillOpenConnections)
			{
				// Only the snapshot's own connections are killed; connections to the source
				// database are left open.
				SnapshotOperationHelper.KillConnections(server, snapshot);
			}

			SnapshotOperationHelper.DropDatabase(connection, snapshot);
			// Progress is the share dropped so far, for example 25, 50, 75 and 100 for four
			// snapshots.
			SqlWorker.ActiveTask.PercentCompleted = Convert.ToInt32((index + 1d) / snapshots.Count * 100d);
			SqlWorker.WriteLogLine($"Snapshot {snapshot} dropped.");
		}
	}

	private static List<string> GetSnapshots(DropSnapshotTask task, SqlConnection connection)
	{
		// A name made only of whitespace counts as blank, so the lookup by source database name is
		// used instead.
		if (!string.IsNullOrWhiteSpace(task.SnapshotDatabaseName))
		{
			return [task.SnapshotDatabaseName];
		}

		return SnapshotOperationHelper.GetSnapshotsForSourceDatabase(connection, task.DatabaseName);
	}
}
