/*
 * Data-contract models for backup targets: a base that derives extension and name from a path, a
 * temporary location with network credentials, and an archive medium. Only members marked
 * DataMember take part in data-contract serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SqlServerAndDatabaseHelper.Model
{
    [Serializable]
    [DataContract]
    public class BackupMediumBase
    {
        public BackupMediumBase()
        {

        }

        public BackupMediumBase(string completePath)
        {
            CompletePath = completePath;
        }

        [DataMember]
        public string CompletePath { get; set; }

        /// <summary>
        /// Includes the leading dot: C:\Backups\db.zip gives .zip, and Filename gives db. A null
        /// path yields null, and paths that Path rejects become null through the catch.
        /// </summary>
        public string FileExtension
        {
            get
            {
                try
                {
                    return System.IO.Path.GetExtension(CompletePath);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public string Filename
        {
            get
            {
                try
                {
                    return System.IO.Path.GetFileNameWithoutExtension(CompletePath);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }

    [Serializable]
    [DataContract]
    public class TemporaryLocation
    {
        [DataMember]
        public string FullPath { get; set; }

        [DataMember]
        public bool IsNetworkLocation { get; set; }

        [DataMember]
        public string NetworkUsername { get; set; }

        [DataMember]
        public string EncryptedNetworkPassword { get; set; }

        [XmlIgnore]
        [IgnoreDataMember]
        public string NetworkPassword
        {
            // Each read decrypts again and each write stores only the encrypted form. The property
            // itself is left out of XML and data-contract output.
            get { return ZENSANIA.Cryptor.Cryptor.Decrypt(EncryptedNetworkPassword); }
            set { EncryptedNetworkPassword = ZENSANIA.Cryptor.Cryptor.Encrypt(value); }
        }
    }

    [Serializable]
    [DataContract]
    public class ArchiveBackupMedium : BackupMediumBase, IBackupMedium
    {
        public ArchiveBackupMedium() : base()
        {

        }

        /// <summary>
        /// Sets ArchivePath, not CompletePath, so FileExtension and Filename stay null for an
        /// archive built this way.
        /// </summary>
        public ArchiveBackupMedium(string completePath) : this()
        {
            ArchivePath = completePath;
        }

        /// <summary>
        /// Not a data member, so it is dropped in data-contract serialization, like TemporaryFiles.
        /// </summary>
        public string ArchivePath { get; set; }

        [DataMember]
        public string Password { get; set; }

        public List<string> TemporaryFiles { get; set; }

        [DataMember]
        public TemporaryLocation TemporaryLocation { get; set; }

        /// <summary>
        /// Creates the list on first use; duplicate paths are kept.
        /// </summary>
        public void AddTemporaryFile(string tempFilePath)
        {
            if (TemporaryFiles == null)
            {
                TemporaryFiles = new List<string>();
            }
            TemporaryFiles.Add(tempFilePath);
        }
    }
}
