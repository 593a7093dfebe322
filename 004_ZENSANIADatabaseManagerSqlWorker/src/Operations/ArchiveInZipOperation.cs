/*
 * Packs the task's listed files and directories into one zip archive, optionally protected by a
 * password. Compression progress is reported to the task runtime, and the sources can be deleted
 * afterwards. ArchiveInZip stores the task in _currentTask, which ArchiveFiles and
 * GetFilesToCompress then read, so calls must not overlap on one instance. A failed compressor
 * result is turned into an exception that ArchiveInZip catches, logs and returns as a failed
 * result.
 */
using System.Diagnostics;
using System.IO.Compression;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.FileManagementHelper;
using ZENSANIA.FileManagementHelper.Model;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations;

public class ArchiveInZipOperation
{
	private readonly ITaskRuntime SqlWorker;
	/// <summary>
	/// Set at the start of each ArchiveInZip call and read by the private helpers; it still holds
	/// the last task after the call ends.
	/// </summary>
	private ArchiveInZipTask _currentTask;

	public ArchiveInZipOperation(ITaskRuntime sqlWorker)
	{
		SqlWorker = sqlWorker;
	}

	public OperationResult ArchiveInZip(ArchiveInZipTask backupDatabaseTaskTask)
	{
		try
		{
			_currentTask = backupDatabaseTaskTask;

			var sw = new Stopwatch();

			sw.Start();
			ArchiveFiles();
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

	/// <summary>
	/// Maps the task's setting to the compressor level; unknown values fall back to Optimal.
	/// </summary>
	private CompressionLevel? GetCompressionLevel(Compression compression)
	{
		return compression switch
		{
			Compression.Maximum => CompressionLevel.SmallestSize,
			Compression.Normal => CompressionLevel.Optimal,
			Compression.High => CompressionLevel.Fastest,
			_ => CompressionLevel.Optimal
		};
	}

	private void ArchiveFiles()
	{
		SqlWorker.SetNewStatus("Compressing file(s)");
		var sw = new Stopwatch();

		sw.Start();

		// The archive name is the destination path with its extension set to ".zip".
		var result = Compressor.CompressToZipfile(GetFilesToCompress(), Path.ChangeExtension(_currentTask.DestinationPath.FullPath, ".zip"), new CompressorSettings
		{
			CompressionLevel = GetCompressionLevel(_currentTask.Compression),
			ArchivePassword = _currentTask.ArchivePassword,
			OnPercentCompleted = progress =>
		{
			SqlWorker.ActiveTask.PercentCompleted = progress.Percent;
			SqlWorker.WriteLogLine($"Compressing task {_currentTask.TaskDescription} with {progress.Percent}% ({progress.CurrentMegaByte}MB/{progress.MegaByteTotal}MB)");
		}
		});

		// The short message becomes the exception text and the detailed message its inner
		// exception.
		if (!result.Successful)
		{
			throw new Exception(result.ShortMessage, new Exception(result.DetailedMessage));
		}

		// Deletion runs only after a successful archive, so a failed compression leaves every
		// source in place.
		if (_currentTask.DeleteFileAfter)
		{
			_currentTask.FilesToArchive.ForEach(x => File.Delete(x.GetCompletePath()));
		}

		sw.Stop();
		// The custom format prints hours, minutes and seconds with literal suffixes, for example
		// 125 seconds becomes "0h 2m 5s".
		SqlWorker.WriteLogLine($"Compressing finished in {sw.Elapsed:h'h 'm'm 's's'}");
	}

	private IEnumerable<IFileToCompress> GetFilesToCompress()
	{
		List<IFileToCompress> filesToCompress = [];

		foreach (var item in _currentTask.FilesToArchive)
		{
			// Files are added by FullFilePath and directories by PathToFile; entries of any other
			// ManagedFileType are left out of the archive.
			switch (item.Type)
			{
				case ManagedFileType.File:
					filesToCompress.Add(new FileToCompress { FilePath = item.FullFilePath });
					break;

				case ManagedFileType.Directory:
					filesToCompress.Add(new DirectoryToCompress { DirectoryPath = item.PathToFile });
					break;
			}
		}

		return filesToCompress;
	}
}
