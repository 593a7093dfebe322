/*
 * Runs a database backup through DatabaseBackupHelper by translating the task into
 * DatabaseBackupSettings. The settings hold a SQL connection, a backup medium and the options
 * copied from the task. The medium is a zip archive, a network share or a local file.
 * BackupDatabase stores the task in _currentTask, which CreateBackupSettings and
 * CreateBackupMedium read, so calls must not overlap on one instance. Progress is written to the
 * task and log entries go to the runtime. A failed helper result is returned unchanged; exceptions
 * are logged and wrapped in a failed result.
 */
using System.Diagnostics;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.SqlServerAndDatabaseHelper;
using ZENSANIA.SqlServerAndDatabaseHelper.DatabaseBackupHelper;
using ZENSANIA.SqlServerAndDatabaseHelper.DatabaseBackupHelper.Model;
using ZENSANIA.SqlServerAndDatabaseHelper.Model;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations;

public class BackupOperation
{
	private readonly ITaskRuntime SqlWorker;
	private BackupDatabaseTask _currentTask;

	public BackupOperation(ITaskRuntime sqlWorker)
	{
		SqlWorker = sqlWorker;
	}

	/// <summary>
	/// Backup maps to SQL compression and ArchiveInZip to zip compression; every other value means
	/// no compression.
	/// </summary>
	private SqlServerAndDatabaseHelper.DatabaseBackupHelper.Model.BackupCompressionType ConvertToCompressionType(Contracts.Model.BackupCompressionType currentTaskBackupCompressionType)
	{
		switch (currentTaskBackupCompressionType)
		{
			case Contracts.Model.BackupCompressionType.Backup:
				return SqlServerAndDatabaseHelper.DatabaseBackupHelper.Model.BackupCompressionType.SqlCompression;
			case Contracts.Model.BackupCompressionType.ArchiveInZip:
				return SqlServerAndDatabaseHelper.DatabaseBackupHelper.Model.BackupCompressionType.ZipCompression;
			default:
				return SqlServerAndDatabaseHelper.DatabaseBackupHelper.Model.BackupCompressionType.NoCompression;
		}
	}

	/// <summary>
	/// The zip check comes first, so a zip backup to a network path gets an ArchiveBackupMedium
	/// without the share credentials. The file is BackupFilename plus ".zip" or ".bak" inside the
	/// destination folder, for example "Sales" gives "Sales.zip" or "Sales.bak". Both the parameter
	/// and _currentTask are read; they are the same object when called from CreateBackupSettings.
	/// </summary>
	private IBackupMedium CreateBackupMedium(BackupDatabaseTask currentTask)
	{
		IBackupMedium backupMedium;

		if (_currentTask.BackupCompressionType == Contracts.Model.BackupCompressionType.ArchiveInZip)
		{
			backupMedium = new ArchiveBackupMedium(Path.Combine(currentTask.DestinationPath.FullPath, $"{currentTask.BackupFilename}.zip"));
		}
		else if (_currentTask.DestinationPath.IsNetworkPath)
		{
			backupMedium = new NetworkBackupMedium(Path.Combine(_currentTask.DestinationPath?.FullPath, $"{currentTask.BackupFilename}.bak"))
			{
				NetworkUsername = _currentTask.DestinationPath?.WindowsUsername,
				NetworkPassword = _currentTask.DestinationPath?.WindowsPassword
			};
		}
		else
		{
			backupMedium = new FileSystemBackupMedium(Path.Combine(_currentTask.DestinationPath.FullPath, $"{currentTask.BackupFilename}.bak"));
		}

		// Every medium, whatever its kind, gets the temporary location together with its own
		// credentials and network flag from TempPath.
		backupMedium.TemporaryLocation = new TemporaryLocation
		{
			FullPath = _currentTask.TempPath.FullPath,
			NetworkUsername = _currentTask.TempPath.WindowsUsername,
			NetworkPassword = _currentTask.TempPath.WindowsPassword,
			IsNetworkLocation = _currentTask.TempPath.IsNetworkPath
		};

		return backupMedium;
	}

	public OperationResult BackupDatabase(BackupDatabaseTask backupDatabaseTaskTask)
	{
		try
		{
			_currentTask = backupDatabaseTaskTask;

			var sw = new Stopwatch();

			sw.Start();

			var result = DatabaseBackupHelper.BackupDatabase(CreateBackupSettings(), new OperationProgressSettings
			{
				OnProgress = x =>
				{
					// Progress goes onto the task object held in _currentTask, whereas the other
					// operations set SqlWorker.ActiveTask.
					_currentTask.PercentCompleted = x;
				},

				OnLog = entry => entry.WriteToRuntime(SqlWorker)
			});

			// A failed result returns early, so the elapsed time is logged only for successful
			// backups.
			if (!result.Successful)
			{
				return result;
			}

			sw.Stop();
			SqlWorker.WriteLogLine($"Job finished in {sw.Elapsed:g}");

			return new OperationResult();
		}
		catch (Exception ex)
		{
			SqlWorker.WriteLogLine(ex.GetAllExceptionmessages());

			return new OperationResult(ex, false);
		}
	}


	private DatabaseBackupSettings CreateBackupSettings()
	{
		// The connection is built here and handed to the settings together with the database name
		// and the medium from CreateBackupMedium.
		return new DatabaseBackupSettings(new SqlHelper().BuildSqlConnection(_currentTask.ServerSetting, null, false, 3600), _currentTask.DatabaseName, CreateBackupMedium(_currentTask))
		{
			BackupDescription = _currentTask.TaskDescription,
			OverwriteExistingBackup = _currentTask.OverwriteExistingBackup,
			ArchivePassword = _currentTask.ArchivePassword,
			DeleteDatabaseAfter = _currentTask.DeleteDatabaseAfter,
			BackupCompressionType = ConvertToCompressionType(_currentTask.BackupCompressionType),
			BackupToTempFirst = _currentTask.BackupToTempFirst,
		};
	}

}
