using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.FileManagementHelper.Helper;
using ZENSANIA.FileManagementHelper.Model;

namespace ZENSANIA.FileManagementHelper
{
    /// <summary>
    /// Copies files with progress callbacks; with RemoveSource each source is deleted after its
    /// copy is complete, which makes the copy a move.
    /// </summary>
    public static class Copier
    {
        /// <summary>
        /// Copies every file into destinationDirectory under its own file name; the directory is
        /// created when missing and each file's Destination is set to its target path.
        /// </summary>
        public static OperationResult CopyMoveFiles(List<FileToCopy> filesToCopy, string destinationDirectory, CopyFilesSettings settings)
        {
            if (string.IsNullOrWhiteSpace(destinationDirectory))
                return new OperationResult(false, "Missing destination directory");

            filesToCopy?.ForEach(x => x.Destination = Path.Combine(destinationDirectory, Path.GetFileName(x.SourcePath)));

            return CopyMoveFiles(filesToCopy, settings);
        }

        /// <summary>
        /// Copies each file's SourcePath to its Destination (a file path). Missing sources, an
        /// existing destination without Overwrite and, with CheckWriteAccess, a locked destination
        /// fail before anything is copied; I/O errors while copying propagate.
        /// </summary>
        public static OperationResult CopyMoveFiles(List<FileToCopy> filesToCopy, CopyFileSettings settings)
        {
            if (filesToCopy == null || filesToCopy.Count == 0)
                return new OperationResult(false, "No files to copy");

            settings ??= new CopyFileSettings();

            foreach (var file in filesToCopy)
            {
                if (string.IsNullOrWhiteSpace(file.SourcePath) || !File.Exists(file.SourcePath))
                    return new OperationResult(false, $"Source file not found: {file.SourcePath}");

                if (string.IsNullOrWhiteSpace(file.Destination))
                    return new OperationResult(false, $"Missing destination for {file.SourcePath}");

                if (!settings.Overwrite && File.Exists(file.Destination))
                    return new OperationResult(false, $"Destination file already exists: {file.Destination}");
            }

            if (settings.CheckWriteAccess)
            {
                var writableResult = FileAccessCheck.AllFilesWritable(filesToCopy.Cast<ICopyElement>().ToList());

                if (!writableResult.Successful)
                    return writableResult;
            }

            var reporter = new ByteProgressReporter(filesToCopy.Sum(x => new FileInfo(x.SourcePath).Length), null, settings.OnByteWritten, settings.OnPercentCompleted)
            {
                TotalEntries = filesToCopy.Count
            };

            foreach (var file in filesToCopy)
            {
                reporter.CurrentEntry++;
                reporter.Message = $"{(settings.RemoveSource ? "Moving" : "Copying")} {Path.GetFileName(file.SourcePath)} ({reporter.CurrentEntry}/{reporter.TotalEntries})";

                var directoryPath = Path.GetDirectoryName(Path.GetFullPath(file.Destination));

                if (!string.IsNullOrWhiteSpace(directoryPath) && !Directory.Exists(directoryPath))
                    Directory.CreateDirectory(directoryPath);

                using (var source = new FileStream(file.SourcePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var target = new ProgressStream(new FileStream(file.Destination, FileMode.Create, FileAccess.Write, FileShare.None), null, reporter))
                    source.CopyTo(target);

                File.SetLastWriteTime(file.Destination, File.GetLastWriteTime(file.SourcePath));

                if (settings.RemoveSource)
                    File.Delete(file.SourcePath);
            }

            reporter.Complete();

            return new OperationResult();
        }
    }
}
