/*
 * Network-share backup target with the same copy-to-temp flag, temporary location and temporary
 * file list as the file-system medium, plus a username and password for the share.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SqlServerAndDatabaseHelper.Model
{
    [Serializable]
    [DataContract]
    public class NetworkBackupMedium : BackupMediumBase, IBackupMedium
    {
        public NetworkBackupMedium()
        {

        }

        [DataMember]
        public bool CopyToTempFirst { get; set; }

        [DataMember]
        public string NetworkUsername { get; set; }

        /// <summary>
        /// Not serialized as a data member; the list starts as null until AddTemporaryFile creates
        /// it.
        /// </summary>
        public List<string> TemporaryFiles { get; set; }

        [DataMember]
        public TemporaryLocation TemporaryLocation { get; set; }

        public NetworkBackupMedium(string completePath) : base(completePath)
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

        [DataMember]
        public string EncryptedNetworkPassword { get; set; }

        [XmlIgnore]
        [IgnoreDataMember]
        public string NetworkPassword
        {
            // The password is stored only as EncryptedNetworkPassword. This property is ignored by
            // both serializers and goes through the Cryptor on each get and set.
            get { return ZENSANIA.Cryptor.Cryptor.Decrypt(EncryptedNetworkPassword); }
            set { EncryptedNetworkPassword = ZENSANIA.Cryptor.Cryptor.Encrypt(value); }
        }
    }
}
