/*
 * Checks that an independent backup file is a finished ZIP archive before it is used. Validate
 * runs the cheap checks first: path, existence and a size of at least MinZipSize bytes. It then
 * scans the file's tail for the EocdSignature bytes, and only after that opens the file with
 * ZipArchive and requires at least one entry. Each failure returns an unsuccessful OperationResult
 * with a message instead of throwing. Only passing every check reaches the parameterless
 * OperationResult.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using System;
using System.IO;
using System.IO.Compression;

namespace ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Helpers
{
    public static class InbakArchiveValidator
    {
        private const int MinZipSize = 22;
        private const int EocdSearchWindow = 65536;
        private const string CorruptArchiveMessage = "Backup file is incomplete or corrupt. Re-run the independent backup; " +
                                                     "the archive was not finalized.";

        private static readonly byte[] EocdSignature = { 0x50, 0x4B, 0x05, 0x06 };

        public static OperationResult Validate(string backupFilePath)
        {
            if (string.IsNullOrWhiteSpace(backupFilePath))
                return new OperationResult(false, "Backup file path not specified.");

            if (!File.Exists(backupFilePath))
                return new OperationResult(false, $"Backup file does not exist: {backupFilePath}");

            var fileInfo = new FileInfo(backupFilePath);
            if (fileInfo.Length < MinZipSize)
                return new OperationResult(false, $"Backup file is too small to be a valid archive.");

            try
            {
                // The tail scan catches truncated files before ZipArchive parses anything. Read
                // and access errors here become a result rather than an exception.
                if (!ContainsEndOfCentralDirectory(backupFilePath))
                    return new OperationResult(false, CorruptArchiveMessage);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return new OperationResult(false, $"Cannot read backup file: {ex.Message}");
            }

            try
            {
                using var fs = File.OpenRead(backupFilePath);
                // An InvalidDataException from opening the archive or reading its entries gets the
                // same corrupt-archive message as a missing signature.
                using var zip = new ZipArchive(fs, ZipArchiveMode.Read);
                if (zip.Entries.Count == 0)
                    return new OperationResult(false, "Backup archive contains no entries.");
            }
            catch (InvalidDataException)
            {
                return new OperationResult(false, CorruptArchiveMessage);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return new OperationResult(false, $"Cannot read backup file: {ex.Message}");
            }

            return new OperationResult();
        }

        internal static bool BufferContainsEndOfCentralDirectory(ReadOnlySpan<byte> buffer)
        {
            // Scans backwards from the last offset where all four bytes fit, so the match nearest
            // the end is found first. A buffer shorter than the signature skips the loop and
            // returns false.
            for (var i = buffer.Length - EocdSignature.Length; i >= 0; i--)
            {
                if (buffer[i] == EocdSignature[0] &&
                    buffer[i + 1] == EocdSignature[1] &&
                    buffer[i + 2] == EocdSignature[2] &&
                    buffer[i + 3] == EocdSignature[3])
                    return true;
            }

            return false;
        }

        private static bool ContainsEndOfCentralDirectory(string backupFilePath)
        {
            using var fs = File.OpenRead(backupFilePath);
            // Reads at most EocdSearchWindow bytes from the end. A 100-byte file is read whole; a
            // 1 MB file is read only in its last 65536 bytes. The span is cut to bytesRead in case
            // Read returns fewer bytes.
            var bytesToRead = (int)Math.Min(fs.Length, EocdSearchWindow);
            fs.Seek(-bytesToRead, SeekOrigin.End);
            var buffer = new byte[bytesToRead];
            var bytesRead = fs.Read(buffer, 0, bytesToRead);
            return BufferContainsEndOfCentralDirectory(buffer.AsSpan(0, bytesRead));
        }
    }
}
