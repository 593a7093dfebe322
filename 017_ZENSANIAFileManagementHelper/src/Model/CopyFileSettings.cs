/*
 * Copy options: progress callbacks and flags for removing the source, overwriting (on by default)
 * and checking write access (on by default); CopyFilesSettings adds nothing.
 */
using System;

namespace ZENSANIA.FileManagementHelper.Model
{
    public class CopyFileSettings
    {
        public Action<Progress> OnByteWritten { get; set; }
        public Action<Progress> OnPercentCompleted { get; set; }
        public bool RemoveSource { get; set; }
        public bool Overwrite { get; set; } = true;
        public bool CheckWriteAccess { get; set; } = true;
    }

    public class CopyFilesSettings : CopyFileSettings
    {
    }
}
