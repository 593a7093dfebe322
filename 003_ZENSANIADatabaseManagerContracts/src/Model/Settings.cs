using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// Application settings of the DatabaseManager, saved as JSON (formerly as XML in
    /// Settings.config).
    /// </summary>
    [Serializable]
    public class Settings
    {
        /// <summary>
        /// Version of the settings format that last wrote the settings.
        /// </summary>
        public int AppVersion { get; set; }

        /// <summary>
        /// The configurations (server groups) the user keeps.
        /// </summary>
        public ObservableCollection<Configuration> Servers { get; set; } = [];

        public bool OnlyOneInstance { get; set; }

        public bool MinimizeToTray { get; set; }

        public bool MinimizeOnClose { get; set; }

        /// <summary>
        /// Id of the configuration selected at start, or null for none.
        /// </summary>
        public Guid? SelectedConnectionAtStartup { get; set; }

        /// <summary>
        /// Archive passwords the user keeps, encrypted.
        /// </summary>
        public PasswordList PasswordList { get; set; } = new();

        /// <summary>
        /// Presets for excluding tables from a version-independent backup.
        /// </summary>
        public ObservableCollection<BackupTableExcludeSettings> BackupExcludeSettingses { get; set; } = [];
    }

    /// <summary>
    /// The stored archive passwords.
    /// </summary>
    [Serializable]
    public class PasswordList
    {
        public List<PasswordEntry> Passwords { get; set; } = [];
    }

    /// <summary>
    /// One stored password, encrypted with PasswordCryptor.
    /// </summary>
    [Serializable]
    public class PasswordEntry
    {
        public string PasswordString { get; set; }
    }

    /// <summary>
    /// Excludes the tables whose names match <see cref="ExcludeString"/> the way
    /// <see cref="StringType"/> says.
    /// </summary>
    [Serializable]
    [DataContract]
    public class BackupTableExcludeSettings
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ExcludeString { get; set; }

        [DataMember]
        public ExcludeStringType StringType { get; set; }

        public override string ToString()
        {
            return Name ?? $"{StringType}: {ExcludeString}";
        }
    }

    /// <summary>
    /// Details of one database as SMO reports them (read by the database details view).
    /// </summary>
    [Serializable]
    [DataContract]
    public class SqlDatabaseInfos
    {
        [DataMember]
        public int DatabaseId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Owner { get; set; }

        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public DateTime CreateDate { get; set; }

        [DataMember]
        public DateTime LastBackupDate { get; set; }

        [DataMember]
        public DateTime LastLogBackupDate { get; set; }

        /// <summary>
        /// Size in MB.
        /// </summary>
        [DataMember]
        public double Size { get; set; }

        /// <summary>
        /// Free space in KB.
        /// </summary>
        [DataMember]
        public double SpaceAvailable { get; set; }

        /// <summary>
        /// Space used by data in KB.
        /// </summary>
        [DataMember]
        public double DataSpaceUsage { get; set; }

        /// <summary>
        /// Space used by indexes in KB.
        /// </summary>
        [DataMember]
        public double IndexSpaceUsage { get; set; }

        [DataMember]
        public string RecoveryModel { get; set; }

        [DataMember]
        public string CompatibilityLevel { get; set; }

        [DataMember]
        public string Collation { get; set; }

        [DataMember]
        public string DefaultLanguage { get; set; }

        [DataMember]
        public string PrimaryFilePath { get; set; }

        [DataMember]
        public int ActiveConnections { get; set; }

        [DataMember]
        public bool AutoShrink { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public bool EncryptionEnabled { get; set; }
    }
}
