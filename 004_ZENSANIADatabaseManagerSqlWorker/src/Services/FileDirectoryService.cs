/*
 * Scans destination folders into flat lists of ManagedFile entries whose FileId and ParentFolder
 * links describe a tree. Each destination path is scanned on the thread pool, and several paths
 * run in parallel and are awaited together. The recursive walk records the root, each subfolder
 * and the files whose extension is in FileExtensions. A file or folder that cannot be read becomes
 * an Error entry instead of ending the scan, and folder failures are also collected by path.
 * Cancellation is checked before each folder and each entry.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model;

namespace ZENSANIA.DatabaseManager.SqlWorker.Services;

public sealed class FileDirectoryService : IFileDirectoryService
{
	/// <summary>
	/// The empty string matches files with no extension, for which Path.GetExtension returns "".
	/// The comparison is case-sensitive, so ".ZIP" is not listed.
	/// </summary>
	private static readonly string[] FileExtensions = [".zip", ".bak", ".dat", "", ".inbak"];

	public Task<DirectoryScanResult> ScanDestinationPathAsync(DestinationPath? path, CancellationToken cancellationToken = default)
	{
		// A null path yields an empty result rather than an error.
		if (path is null)
		{
			return Task.FromResult(new DirectoryScanResult());
		}

		return Task.Run(() => ScanDestinationPathCore(path, cancellationToken), cancellationToken);
	}

	public async Task<IReadOnlyList<DirectoryScanResult>> ScanDestinationPathsAsync(IEnumerable<DestinationPath?>? paths, CancellationToken cancellationToken = default)
	{
		if (paths is null)
		{
			return [];
		}

		// Null entries are skipped, so the results follow the order of the non-null paths and can
		// be fewer than the inputs.
		var tasks = paths
			.Where(path => path is not null)
			.Select(path => ScanDestinationPathAsync(path, cancellationToken))
			.ToArray();

		if (tasks.Length == 0)
		{
			return [];
		}

		return await Task.WhenAll(tasks).ConfigureAwait(false);
	}

	private static DirectoryScanResult ScanDestinationPathCore(DestinationPath path, CancellationToken cancellationToken)
	{
		List<ManagedFile> files = [];
		Dictionary<string, Exception> errors = [];

		// The walk starts at FilePath as the root with no parent and uses the destination's Name
		// as the root's display name.
		GetFilesAndFolders(path.FilePath, files, errors, null, path.Id, true, path.Name, cancellationToken);

		// Errors stays null when no folder failed.
		return new DirectoryScanResult
		{
			DestinationPathId = path.Id,
			Path = path,
			Files = files,
			Errors = errors.Count > 0 ? errors : null
		};
	}

	private static void GetFilesAndFolders(
		string path,
		List<ManagedFile> managedFiles,
		Dictionary<string, Exception> errors,
		string? parentFolder,
		Guid rootPathId,
		bool isRoot,
		string? rootName,
		CancellationToken cancellationToken)
	{
		cancellationToken.ThrowIfCancellationRequested();

		// A blank path adds nothing, so a destination with an empty FilePath yields an empty file
		// list.
		if (string.IsNullOrWhiteSpace(path))
		{
			return;
		}

		try
		{
			// FileId is the root Guid's text followed by the path, for example id g and folder
			// C:\B give "gC:\B"; children store this as their ParentFolder.
			var currentFile = new ManagedFile
			{
				FileId = rootPathId + path,
				Type = isRoot ? ManagedFileType.DestinationRoot : ManagedFileType.Directory,
				PathToFile = path,
				FileName = isRoot ? rootName : new DirectoryInfo(path).Name,
				ParentFolder = parentFolder,
				DestinationpathId = rootPathId
			};

			managedFiles.Add(currentFile);

			foreach (var directory in Directory.EnumerateDirectories(path))
			{
				cancellationToken.ThrowIfCancellationRequested();

				// Subfolders are walked before this folder's files, so a folder's whole subtree
				// comes before its own files in the list.
				GetFilesAndFolders(directory, managedFiles, errors, currentFile.FileId, rootPathId, false, null, cancellationToken);
			}

			// Only direct files are listed here because subfolders are covered by the recursion
			// above.
			foreach (var file in Directory.EnumerateFiles(path, "*.*", SearchOption.TopDirectoryOnly).Where(entry => FileExtensions.Contains(Path.GetExtension(entry))))
			{
				cancellationToken.ThrowIfCancellationRequested();

				try
				{
					var info = new FileInfo(file);

					managedFiles.Add(new ManagedFile
					{
						FileId = rootPathId + path + Path.GetFileName(file),
						FileSize = info.Length,
						FileName = Path.GetFileNameWithoutExtension(file),
						Extension = Path.GetExtension(file),
						PathToFile = Path.GetDirectoryName(file),
						ParentFolder = currentFile.FileId,
						Type = ManagedFileType.File,
						FileCreationTime = info.CreationTime,
						DestinationpathId = rootPathId
					});
				}
				catch (Exception exception)
				{
					// An unreadable file stays in the list as an Error entry with the exception
					// message appended to its name, and the loop goes on.
					managedFiles.Add(new ManagedFile
					{
						FileId = rootPathId + path + Path.GetFileName(file),
						FileName = Path.GetFileNameWithoutExtension(file) + "(" + exception.Message + ")",
						ParentFolder = currentFile.FileId,
						Type = ManagedFileType.Error,
						DestinationpathId = rootPathId
					});
				}
			}
		}
		catch (Exception exception)
		{
			// An unreadable folder becomes a single Error entry and its contents are skipped; the
			// exception is also returned per path in the errors dictionary.
			errors[path] = exception;
			managedFiles.Add(new ManagedFile
			{
				FileId = rootPathId + path,
				FileName = (isRoot ? rootName : new DirectoryInfo(path).Name) + "(" + exception.Message + ")",
				ParentFolder = parentFolder,
				Type = ManagedFileType.Error,
				DestinationpathId = rootPathId
			});
		}
	}
}
