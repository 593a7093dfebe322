using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.SqlServer.Management.Smo;
using System.Xml.Serialization;
using ZENSANIA.DataTransfer.DTO.Common;

namespace ZENSANIA.SqlServerAndDatabaseHelper.Model
{
    /// <summary>
    /// Base for the backup destination types; CompletePath is its only data member, while
    /// FileExtension and Filename are derived from it on every read.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class BackupMediumBase
    {
        /// <summary>
        /// Create new BackupMedium from an absolute filepath.
        /// </summary>
        /// <param name="completePath">Absolute filepath</param>
        public BackupMediumBase(string completePath)
        {
            this.CompletePath = completePath;
        }

        /// <summary>
        /// Parameterless constructor needed by the serializers; CompletePath stays null until set.
        /// </summary>
        public BackupMediumBase()
        {
        }

        /// <summary>
        /// Absolute filepath to that BackupMedium.
        /// </summary>
        [System.Runtime.Serialization.DataMember] public string CompletePath { get; set; }

        /// <summary>
        /// File extension of the BackupMedium.
        /// </summary>
        public string FileExtension
        {
            get
            {
                // Path methods throw on some malformed paths, so any failure yields null instead
                // of an exception from a property getter.
                try
                {
                    // For "C:\Backups\db.inbak" this returns ".inbak"; a null path returns null
                    // and a path without extension returns an empty string.
                    return Path.GetExtension(CompletePath);
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Filename without file extension.
        /// </summary>
        public string Filename
        {
            get
            {
                try
                {
                    // For "C:\Backups\db.inbak" this returns "db".
                    return Path.GetFileNameWithoutExtension(CompletePath);
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
        }
    }

    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class TemporaryLocation
    {
        /// <summary>
        /// File path of the temporary Location.
        /// </summary>
        [System.Runtime.Serialization.DataMember] public string FullPath { get; set; }

        /// <summary>
        /// If true the temp location is accessed with username and password.
        /// </summary>
        [System.Runtime.Serialization.DataMember] public bool IsNetworkLocation { get; set; }


        /// <summary>
        /// Username for authentication.
        /// </summary>
        [System.Runtime.Serialization.DataMember] public string NetworkUsername { get; set; }

        /// <summary>
        /// Encrypted password to connect to location.
        /// </summary>
        [System.Runtime.Serialization.DataMember] public string EncryptedNetworkPassword { get; set; }

        /// <summary>
        /// Password to connect to location.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public string NetworkPassword
        {
            // Only the encrypted form is stored; each read decrypts and each write re-encrypts, so
            // the plain password never sits in a field.
            get => Cryptor.PasswordCryptor.Decrypt(EncryptedNetworkPassword);
            set => EncryptedNetworkPassword = Cryptor.PasswordCryptor.Encrypt(value);
        }
    }

    /// <summary>
    /// Unlike the other media, the path-taking constructor fills ArchivePath and leaves
    /// CompletePath, FileExtension and Filename null.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class ArchiveBackupMedium : BackupMediumBase, IBackupMedium
    {
        /// <summary>
        /// Create new ArchiveBackupMedium from an absolute filepath.
        /// </summary>
        /// <param name="completePath">Absolute filepath</param>
        public ArchiveBackupMedium(string completePath)
        {
            // Does not call the base constructor, so CompletePath stays null here.
            this.ArchivePath = completePath;
        }

        public ArchiveBackupMedium()
        {
        }

        /// <summary>
        /// Path to where the archive should be stored.
        /// </summary>
        public string ArchivePath { get; set; }

        /// <summary>
        /// Password to protect archive.
        /// </summary>
        [System.Runtime.Serialization.DataMember] public string Password { get; set; }

        /// <summary>
        /// Stores path of temporary files to be deleted after backup.
        /// </summary>
        public List<string> TemporaryFiles { get; set; }

        /// <summary>
        /// Path to temporary files
        /// </summary>
        [System.Runtime.Serialization.DataMember] public TemporaryLocation TemporaryLocation { get; set; }

        /// <summary>
        /// Add path to temporary file to TemporaryFiles List.
        /// </summary>
        /// <param name="tempFilePath"></param>
        public void AddTemporaryFile(string tempFilePath)
        {
            // The list is created lazily, so TemporaryFiles is null until the first file is added;
            // callers reading it must allow for null.
            if (this.TemporaryFiles == null)
            {
                TemporaryFiles = new List<string>();
            }

            // Duplicates are kept; the same path added twice is listed twice.
            TemporaryFiles.Add(tempFilePath);
        }
    }

    /// <summary>
    /// Local folder destination; CompletePath is set through the base constructor.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class FileSystemBackupMedium : BackupMediumBase, IBackupMedium
    {
        /// <summary>
        /// Create new FileSystemBackupMedium from an absolute filepath.
        /// </summary>
        /// <param name="completePath">Absolute filepath</param>
        public FileSystemBackupMedium(string completePath) : base(completePath)
        {
        }

        public FileSystemBackupMedium()
        {
        }

        /// <summary>
        /// If true the backup file will first be copied to temp location and moved to BackupMedium when successful.
        /// </summary>
        [System.Runtime.Serialization.DataMember] public bool CopyToTempFirst { get; set; }

        /// <summary>
        /// Stores paths of temporary files to be deleted after backup.
        /// </summary>
        public List<string> TemporaryFiles { get; set; }

        /// <summary>
        /// Path to temporary files
        /// </summary>
        [System.Runtime.Serialization.DataMember] public TemporaryLocation TemporaryLocation { get; set; }

        /// <summary>
        /// Add path to temporary File to TemporaryFiles List.
        /// </summary>
        /// <param name="tempFilePath"></param>
        public void AddTemporaryFile(string tempFilePath)
        {
            // Lazily created list, null until the first add.
            if (this.TemporaryFiles == null)
            {
                TemporaryFiles = new List<string>();
            }

            TemporaryFiles.Add(tempFilePath);
        }
    }

    /// <summary>
    /// Network share destination; credentials are kept on the medium itself, not on its
    /// TemporaryLocation.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class NetworkBackupMedium : BackupMediumBase, IBackupMedium
    {
        /// <summary>
        /// Create new NetworkBackupMedium from an absolute filepath.
        /// </summary>
        /// <param name="completePath">Absolute filepath</param>
        public NetworkBackupMedium(string completePath) : base(completePath)
        {
        }

        public NetworkBackupMedium()
        {
        }

        /// <summary>
        /// If true the backup file will first be copied to local temp location and moved to BackupMedium when successful.
        /// </summary>
        [System.Runtime.Serialization.DataMember] public bool CopyToTempFirst { get; set; }

        /// <summary>
        /// Username for authentication.
        /// </summary>
        [System.Runtime.Serialization.DataMember] public string NetworkUsername { get; set; }

        /// <summary>
        /// Stores path of temporary files to be deleted after backup.
        /// </summary>
        public List<string> TemporaryFiles { get; set; }

        /// <summary>
        /// Path to temporary files
        /// </summary>
        [System.Runtime.Serialization.DataMember] public TemporaryLocation TemporaryLocation { get; set; }

        /// <summary>
        /// Add path to temporary File to TemporaryFiles List.
        /// </summary>
        /// <param name="tempFilePath"></param>
        public void AddTemporaryFile(string tempFilePath)
        {
            // Lazily created list, null until the first add.
            if (this.TemporaryFiles == null)
            {
                TemporaryFiles = new List<string>();
            }

            TemporaryFiles.Add(tempFilePath);
        }

        /// <summary>
        /// Encrypted password to connect to location.
        /// </summary>
        [System.Runtime.Serialization.DataMember] public string EncryptedNetworkPassword { get; set; }

        /// <summary>
        /// Password for authentication.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public string NetworkPassword
        {
            // Same encrypt-on-set, decrypt-on-get pattern as TemporaryLocation; XML and data
            // contract serialization both skip this property.
            get => Cryptor.PasswordCryptor.Decrypt(EncryptedNetworkPassword);
            set => EncryptedNetworkPassword = Cryptor.PasswordCryptor.Encrypt(value);
        }
    }
    
    public class Enums
    {
        /// <summary>
        /// Explicit values spaced by ten; persisted settings may hold these numbers, so existing
        /// values must not change.
        /// </summary>
        public enum ExcludeStringType
        {
            /// <summary>
            /// Einfacher Text: exakter Vergleich
            /// </summary>
            Exact = 10,
            /// <summary>
            /// Einfacher Text: enthält Wort
            /// </summary>
            Contains = 20,
            /// <summary>
            /// Einfacher Text: Anfang
            /// </summary>
            StartsWith = 30,
            /// <summary>
            /// Einfacher Text: Ende
            /// </summary>
            EndsWith = 40,
            /// <summary>
            /// Regex
            /// </summary>
            Regex = 50
        }
    }

    public class OperationProgressSettings
    {
        /// <summary>
        /// Handler for logging
        /// </summary>
        public Action<LogEntry> OnLog { get; set; }
        /// <summary>
        /// Handler for progress bar updates
        /// </summary>
        public Action<int> OnProgress { get; set; }
    }
}
