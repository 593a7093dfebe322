/*
 * Drops the snapshots that SnapshotOperationHelper lists for the named database and keeps the
 * source database as it is. It works through a connection to master, with an SMO Server on the
 * same connection that is used to kill connections. Before each drop it can optionally kill
 * connections to both the source and the snapshot. ApplySnapshot times the work. On any exception
 * it logs the error, marks the active task as ErrorOccured and returns a failed result.
 */
using System.Diagnostics;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations;

public class ApplySnapshotOperation
{
	private readonly ITaskRuntime SqlWorker;

	public ApplySnapshotOperation(ITaskRuntime sqlWorker)
	{
		SqlWorker = sqlWorker;
	}

	public OperationResult ApplySnapshot(ApplySnapshotTask task)
	{
		try
		{
			var sw = new Stopwatch();

			sw.Start();
			ApplySnapshotInternal(task);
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

	private void ApplySnapshotInternal(ApplySnapshotTask task)
	{
		using var connection = SnapshotOperationHelper.BuildMasterConnection(task.ServerSetting);
		connection.Open();

		var snapshots = SnapshotOperationHelper.GetSnapshotsForSourceDatabase(connection, task.DatabaseName);

		// A null or empty list throws here; the catch in ApplySnapshot logs it and returns a
		// failed result.
		if (snapshots is null or { Count: 0 })
		{
			throw new InvalidOperationException($"No snapshots were found for database {task.DatabaseName}.");
		}

		// StatementTimeout is in seconds, so SMO commands on this connection may run for up to 12
		// hours.
		var serverConnection = new ServerConnection(connection)
		{
			StatementTimeout = 43200
		};

		var server = new Server(serverConnection);

		for (var index = 0; index < snapshots.Count; index++)
		{
			var snapshot = snapshots[index];

			SqlWorker.SetNewStatus($"Applying changes and dropping snapshot {snapshot}");

			// DropDatabase follows, and SQL Server refuses to drop a database that is still in
			// use.
			if (task.KillOpenConnections)
			{
				SnapshotOperationHelper.KillConnections(server, task.DatabaseName);
				SnapshotOperationHelper.KillConnections(server, snapshot);
			}

			SnapshotOperationHelper.DropDatabase(connection, snapshot);
			// Progress is the share of snapshots dropped so far. For example, with 3 snapshots
			// Convert.ToInt32 gives 33, 67 and 100.
			SqlWorker.ActiveTask.PercentCompleted = Convert.ToInt32((index + 1d) / snapshots.Count * 100d);
			SqlWorker.WriteLogLine($"Snapshot {snapshot} dropped. Current source database state is kept.");
		}
	}
}
