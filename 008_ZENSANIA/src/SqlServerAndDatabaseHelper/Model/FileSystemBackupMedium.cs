/*
 * File-system backup target that adds a copy-to-temp flag, a temporary location and temporary file
 * paths. The path constructor stores CompletePath, so the base class can derive extension and name
 * from it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SqlServerAndDatabaseHelper.Model
{
    [Serializable]
    [DataContract]
    public class FileSystemBackupMedium : BackupMediumBase, IBackupMedium
    {
        public FileSystemBackupMedium()
        {

        }

        [DataMember]
        public bool CopyToTempFirst { get; set; }

        /// <summary>
        /// Not a data member, so it is dropped in data-contract serialization; AddTemporaryFile
        /// creates it on first use and keeps duplicates.
        /// </summary>
        public List<string> TemporaryFiles { get; set; }

        [DataMember]
        public TemporaryLocation TemporaryLocation { get; set; }

        public FileSystemBackupMedium(string completePath) : base(completePath)
        {
        }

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
