/*
 * Public entry point for extraction: it checks that the archive exists and sends only the exact
 * extension ".zip" to DecompressZip, reporting every other extension as a failed OperationResult.
 */
using System;
using System.IO;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.FileManagementHelper.Helper;
using ZENSANIA.FileManagementHelper.Model;

namespace ZENSANIA.FileManagementHelper
{
    public static partial class DeCompressor
    {
        public static OperationResult DecompressFile(string zipfilePath, string destinationPath, DeCompressorSettings compressorSettings)
        {
            if (zipfilePath == null)
                throw new ArgumentNullException($"{nameof(zipfilePath)}");

            // A null or missing archive path throws, unlike unsupported extensions, which return a
            // failed result.
            if (!File.Exists(zipfilePath))
                throw new FileNotFoundException("Zipfile not found", zipfilePath);

            var extension = Path.GetExtension(zipfilePath);

            // The comparison is case-sensitive, so "archive.ZIP" does not match here and ends up
            // with "File not supported".
            if (extension == ".zip")
            {
                DecompressZip(zipfilePath, destinationPath, compressorSettings);
                return new OperationResult();
            }

            // Known but unsupported formats fail with a message naming the extension, anything
            // else with a general one; no exception is thrown for either.
            return extension.EqualsAny(".7zip", ".7z", ".rar", ".tar.GZip", ".GZip", "LZip")
                ? new OperationResult(false, $"Extension {extension} is not supported yet!")
                : new OperationResult(false, "File not supported");
        }

    }
}
