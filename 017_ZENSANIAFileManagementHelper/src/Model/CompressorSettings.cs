/*
 * Options for building an archive: an optional compression level, a password, a comment, a
 * callback taking a ZipArchive, and progress callbacks with a byte interval that defaults to 1000.
 */
using System;
using System.IO.Compression;

namespace ZENSANIA.FileManagementHelper.Model
{
    public class CompressorSettings
    {
        public CompressionLevel? CompressionLevel { get; set; }

        public string ArchivePassword { get; set; }
        public string Comment { get; set; }
        public Action<ZipArchive> OnCreatingZipfile { get; set; }
        public Action<Progress> OnPercentCompleted { get; set; }
        public Action<Progress> OnByteWritten { get; set; }
        public double? OnByteWrittenExecutionBytes { get; set; } = 1000.0;
    }

}
