using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using ZENSANIA.Cryptor;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// WindowsPassword and FullPath are not data members, so only EncryptedPassword carries the
    /// password across serialization.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DestinationPath
    {
        [DataMember]
        public string EncryptedPassword { get; set; }

        [DataMember]
        public string FileExtension { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string FilePath { get; set; }

        /// <summary>
        /// Example: FilePath "D:\Backup", FileName "db" and FileExtension ".bak" give
        /// "D:\Backup\db.bak". If either name part is null, FilePath alone is returned.
        /// </summary>
        public string FullPath =>
            FileName is null || FileExtension is null
                ? FilePath
                : Path.Combine(FilePath, FileName + FileExtension);

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public bool IsNetworkPath { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Share { get; set; }

        [XmlIgnore]
        [JsonIgnore]
        public string WindowsPassword
        {
            get => PasswordCryptor.Decrypt(EncryptedPassword);
            set => EncryptedPassword = PasswordCryptor.Encrypt(value);
        }

        [DataMember]
        public string WindowsUsername { get; set; }

        /// <summary>
        /// DataContractSerializer does not run constructors, so a deserialized instance gets its Id
        /// only from the data.
        /// </summary>
        public DestinationPath()
        {
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Erstellt ein Backup-Zielpfad-Info anhand eines Dateipfades.
        /// </summary>
        /// <param name="filePath">Dateipfad</param>
        public DestinationPath(string filePath)
        {
            Id = Guid.NewGuid();
            // With a trailing separator, as in "D:\Backup\", the file name is empty and the
            // directory name "Backup" is used instead.
            Name = !string.IsNullOrWhiteSpace(Path.GetFileName(filePath))
                ? Path.GetFileName(filePath)
                : new DirectoryInfo(filePath)?.Name;
            FileExtension = Path.GetExtension(filePath);
            // A path without an extension is treated as a folder, with no FileName, so FullPath is
            // the folder itself. "D:\Backup\db.bak" gives FilePath "D:\Backup", FileName "db" and
            // FileExtension ".bak".
            FilePath = string.IsNullOrWhiteSpace(FileExtension) ? filePath : Path.GetDirectoryName(filePath);
            FileName = string.IsNullOrWhiteSpace(FileExtension) ? null : Path.GetFileNameWithoutExtension(filePath);

            try
            {
                // Uri throws on relative paths, and that case counts as local.
                // "\\srv\share\db.bak" gives true.
                IsNetworkPath = new Uri(filePath).IsUnc;
            }
            catch
            {
                IsNetworkPath = false;
            }
        }

        /// <summary>
        /// Determines whether the specified file path is a UNC (Universal Naming Convention) path, indicating a network
        /// location.
        /// </summary>
        /// <remarks>This method checks whether the given file path is a UNC path, which is typically used
        /// for accessing resources on a network. If the path is invalid or does not conform to UNC format, the method
        /// returns <see langword="false"/>.</remarks>
        /// <returns><see langword="true"/> if the specified file path is a UNC path; otherwise, <see langword="false"/>.</returns>
        public bool CheckIfIsNetworkPath()
        {
            try
            {
                // Checks FullPath rather than the constructor input, so the result reflects later
                // edits to the path parts.
                return !string.IsNullOrWhiteSpace(FullPath) && new Uri(FullPath).IsUnc;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the full path of the file, including the file name and extension.
        /// </summary>
        /// <returns>The complete file path as a string. </returns>
        public string GetPathWithFilenameAndExtension() => FullPath;
    }
}
