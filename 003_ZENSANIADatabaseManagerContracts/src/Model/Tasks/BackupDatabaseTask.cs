/*
 * Describes one database backup job as a serializable data contract that implements ITask. The
 * backup options (file name, compression type, archive password, temp-first, overwrite and
 * delete-after flags, destination) sit beside the same shared task members that ArchiveInZipTask
 * carries for state, progress, log, notification, server connection and paths. The constructor
 * assigns a fresh Id and sets TaskType to BackupDatabase.
 */
using System;
using System.Runtime.Serialization;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Tasks
{
    /// <summary>
    /// Backs up a database to a .bak file (optionally zipped) in a destination path.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(ITask))]
    public class BackupDatabaseTask : ITask
    {
        /// <summary>
        /// DataContractSerializer skips this constructor when deserializing, so Id and TaskType
        /// then come from the serialized data rather than being regenerated.
        /// </summary>
        public BackupDatabaseTask()
        {
            Id = Guid.NewGuid();
            TaskType = TaskType.BackupDatabase;
        }

        [DataMember]
        public string ArchivePassword { get; set; }

        [DataMember]
        public BackupCompressionType BackupCompressionType { get; set; }

        /// <summary>
        /// File name of the backup without extension.
        /// </summary>
        [DataMember]
        public string BackupFilename { get; set; }

        [DataMember]
        public bool BackupToTempFirst { get; set; }

        [DataMember]
        public bool DeleteDatabaseAfter { get; set; }

        [DataMember]
        public DestinationPath DestinationPath { get; set; }

        [DataMember]
        public bool OverwriteExistingBackup { get; set; }

        [DataMember]
        public DateTime CreatingTime { get; set; }

        [DataMember]
        public string CurrentActivity { get; set; }

        [DataMember]
        public string DatabaseName { get; set; }

        [DataMember]
        public DateTime ExecutionTime { get; set; }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public TaskState TaskState { get; set; }

        [DataMember]
        public TaskType TaskType { get; set; }

        [DataMember]
        public NotificationType NotificationType { get; set; }

        [DataMember]
        public int PercentCompleted { get; set; }

        [DataMember]
        public SendEmailSettings SendEmailSettings { get; set; }

        /// <summary>
        /// The SQL Server connection the backup runs against. Its data contract includes
        /// EncryptedSqlPassword but not the plain SqlPassword, which has no DataMember.
        /// </summary>
        [DataMember]
        public SQLServerConnection ServerSetting { get; set; }

        [DataMember]
        public string TaskDescription { get; set; }

        [DataMember]
        public string TaskLog { get; set; }

        [DataMember]
        public DestinationPath TempPath { get; set; }

        [DataMember]
        public string UserName { get; set; }
    }
}
