/*
 * Options read by DecompressZip. A null, empty or whitespace password opens a plain zip, any other
 * value goes through CryptedArchive, and a null selector extracts every entry.
 */
using System;

namespace ZENSANIA.FileManagementHelper.Model
{
    public class DeCompressorSettings
    {
        public string ArchivePassword { get; set; }
        public Action<Progress> OnByteWritten { get; set; }
        public Action<Progress> OnPercentCompleted { get; set; }
        public bool OverwriteOnExtract { get; set; }
        /// <summary>
        /// In DecompressZip, null or non-positive values fall back to 1000 bytes and fractions
        /// round up.
        /// </summary>
        public double? OnByteWrittenExecutionBytes { get; set; } = 1000.0;
        public ArchiveContentSelectorSettings ArchiveContentSelectorSettings { get; set; }
    }

    public class ArchiveContentSelectorSettings
    {
        ///<summary>
        ///Used to select files in archive
        ///Without mask, everything is selected
        ///</summary>
        public string SearchMask { get; set; }

        /// <summary>
        /// PathInArchive and PathInDestination are read only when ExtractRelative is true.
        /// </summary>
        public string PathInArchive { get; set; }

        public string PathInDestination { get; set; }

        public bool ExtractRelative { get; set; }
    }
}
