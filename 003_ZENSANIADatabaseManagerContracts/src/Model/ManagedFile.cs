using System;
using System.IO;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// Dieses Klasse stellt metadaten einer Datei bereit.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ManagedFile
    {
        /// <summary>
        /// A new array is built on every read. IsArchiveFile matches against it exactly and
        /// case-sensitively.
        /// </summary>
        [DataMember]
        public string[] ArchiveFileExtensions => [".zip", ".rar", ".7z", ".tar.gz"];

        [DataMember]
        public Guid? DestinationpathId { get; set; }

        [DataMember]
        public string Extension { get; set; }

        [DataMember]
        public DateTime FileCreationTime { get; set; }

        [DataMember]
        public string FileId { get; set; }

        [DataMember]
        public string FileName { get; set; }

        /// <summary>
        /// Size of File in Byte
        /// </summary>
        [DataMember]
        public long FileSize { get; set; }

        /// <summary>
        /// Path.Combine throws if PathToFile is null.
        /// </summary>
        public string FullFilePath => Path.Combine(PathToFile, FileName + Extension);

        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// Liefert den Status ob es sich um eine Achiviert Datei handelt
        /// </summary>
        public bool IsArchiveFile => ArchiveFileExtensions.Contains(Extension);

        [DataMember]
        public string ParentFolder { get; set; }

        [DataMember]
        public string PathToFile { get; set; }

        [DataMember]
        public ManagedFileType Type { get; set; }


        /// <summary>
        /// Creates a new <see cref="ManagedFile"/> instance and initializes it with a unique identifier.
        /// </summary>
        /// <remarks>This constructor assigns a newly generated <see cref="Guid"/> to the <see
        /// cref="Id"/> property of the instance.</remarks>
        public ManagedFile()
        {
            Id = Guid.NewGuid();
        }

        public ManagedFile(string completeFilePath)
        {
            Id = Guid.NewGuid();
            FileName = Path.GetFileNameWithoutExtension(completeFilePath);
            Extension = Path.GetExtension(completeFilePath);
            // GetDirectoryName returns null for a root path, which leaves PathToFile null.
            PathToFile = Path.GetDirectoryName(completeFilePath);
        }

        public string GetCompletePath()
        {
            // Joins with the platform's separator after trimming trailing separators. "D:\Backup\",
            // "db" and ".bak" give "D:\Backup\db.bak".
            return Path.Combine(PathToFile.TrimEnd(Path.DirectorySeparatorChar), FileName + Extension);
        }

        public override string ToString()
        {
            // Never returns null, so a file without a name displays as an empty string.
            return FileName ?? "";
        }

        /// <summary>
        /// Returns the location of the Backup
        /// </summary>
        /// <returns>
        /// True - if the location in a Network Share
        /// False - if the location in the Local
        /// </returns>
        public bool IsNetworkLocation()
        {
            // TryCreate avoids exceptions. Relative or null paths count as local.
            return PathToFile is not null && Uri.TryCreate(PathToFile, UriKind.Absolute, out Uri uri) && uri.IsUnc;
        }
    }
}
