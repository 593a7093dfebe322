using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.FileManagementHelper.Helper;
using ZENSANIA.FileManagementHelper.Model;

namespace ZENSANIA.FileManagementHelper
{
    /// <summary>
    /// Builds zip archives from files, directories, byte arrays and strings. With an archive
    /// password the whole archive is written through <see cref="CryptedArchive"/>, which
    /// <see cref="DeCompressor"/> opens with the same password.
    /// </summary>
    public static class Compressor
    {
        /// <summary>
        /// Writes all sources into a new zip file at zipfilePath (an existing file is replaced,
        /// missing folders are created). A file goes in under PathInArchive or its own name, a
        /// directory's files below PathInArchive or the directory's name. Exceptions propagate.
        /// </summary>
        public static OperationResult CompressToZipfile(IEnumerable<IFileToCompress> filesToCompress, string zipfilePath, CompressorSettings settings = null)
        {
            if (filesToCompress == null)
                throw new ArgumentNullException(nameof(filesToCompress));

            if (string.IsNullOrWhiteSpace(zipfilePath))
                throw new ArgumentNullException(nameof(zipfilePath));

            settings ??= new CompressorSettings();

            var entries = filesToCompress.SelectMany(GetEntries).ToList();
            var reporter = new ByteProgressReporter(entries.Sum(x => x.Size), settings.OnByteWrittenExecutionBytes, settings.OnByteWritten, settings.OnPercentCompleted)
            {
                Message = "Compressing files...",
                TotalEntries = entries.Count
            };

            var directoryPath = Path.GetDirectoryName(Path.GetFullPath(zipfilePath));

            if (!string.IsNullOrWhiteSpace(directoryPath) && !Directory.Exists(directoryPath))
                Directory.CreateDirectory(directoryPath);

            using (var stream = new FileStream(zipfilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            using (var archive = string.IsNullOrWhiteSpace(settings.ArchivePassword)
                       ? new ZipArchive(stream, ZipArchiveMode.Create)
                       : CryptedArchive.Create(stream, settings.ArchivePassword))
            {
                if (settings.Comment != null)
                    archive.Comment = settings.Comment;

                settings.OnCreatingZipfile?.Invoke(archive);

                foreach (var entry in entries)
                {
                    reporter.CurrentEntry++;

                    var zipEntry = archive.CreateEntry(entry.PathInArchive, settings.CompressionLevel ?? CompressionLevel.Optimal);

                    if (entry.FilePath != null)
                        zipEntry.LastWriteTime = File.GetLastWriteTime(entry.FilePath);

                    using (var source = entry.FilePath != null
                               ? new FileStream(entry.FilePath, FileMode.Open, FileAccess.Read, FileShare.Read)
                               : (Stream) new MemoryStream(entry.Content, false))
                    using (var target = new ProgressStream(zipEntry.Open(), null, reporter))
                        source.CopyTo(target);
                }
            }

            reporter.Complete();

            return new OperationResult();
        }

        /// <summary>
        /// Turns one source into archive entries with forward-slash paths; a file source holds the
        /// path to read from, the others their bytes (strings as UTF-8).
        /// </summary>
        private static IEnumerable<(string PathInArchive, string FilePath, byte[] Content, long Size)> GetEntries(IFileToCompress fileToCompress)
        {
            switch (fileToCompress)
            {
                case FileToCompress file:
                    yield return (ToEntryPath(file.PathInArchive ?? Path.GetFileName(file.FilePath)), file.FilePath, null, new FileInfo(file.FilePath).Length);
                    break;

                case DirectoryToCompress directory:
                    var directoryPath = Path.GetFullPath(directory.DirectoryPath);
                    var pathInArchive = directory.PathInArchive ?? Path.GetFileName(directoryPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));

                    foreach (var filePath in Directory.GetFiles(directoryPath, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
                        yield return (ToEntryPath(Path.Combine(pathInArchive, Path.GetRelativePath(directoryPath, filePath))), filePath, null, new FileInfo(filePath).Length);
                    break;

                case ByteArrayToCompress byteArray:
                    yield return (ToEntryPath(byteArray.PathInArchive), null, byteArray.FileContent ?? Array.Empty<byte>(), byteArray.FileContent?.Length ?? 0);
                    break;

                case StringToCompress text:
                    var bytes = Encoding.UTF8.GetBytes(text.StringFileContent ?? string.Empty);
                    yield return (ToEntryPath(text.PathInArchive), null, bytes, bytes.Length);
                    break;

                default:
                    throw new NotSupportedException($"{fileToCompress?.GetType().Name} can not be compressed");
            }
        }

        private static string ToEntryPath(string path)
        {
            return path.Replace('\\', '/').TrimStart('/');
        }
    }
}
