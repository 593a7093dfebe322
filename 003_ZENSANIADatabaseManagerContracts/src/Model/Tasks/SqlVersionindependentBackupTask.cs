/*
 * Describes, as an ITask data contract, a backup job for one database on a SQL Server connection.
 * It carries a destination, a file name, overwrite and delete-after flags, and table-exclusion
 * settings.
 */
using System;
using System.Runtime.Serialization;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Tasks
{
    /// <summary>
    /// Unlike the other task classes except SqlVersionindependentRestoreTask, it carries no
    /// KnownType attribute.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SqlVersionindependentBackupTask : ITask
    {
        /// <summary>
        /// Only Id is set; TaskType, CreatingTime, NotificationType, ExcludeSettings and
        /// Destination stay unset until the caller assigns them.
        /// </summary>
        public SqlVersionindependentBackupTask()
        {
            Id = Guid.NewGuid();

        }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public TaskType TaskType { get; set; }

        [DataMember]
        public string TaskDescription { get; set; }

        [DataMember]
        public TaskState TaskState { get; set; }

        [DataMember]
        public int PercentCompleted { get; set; }

        [DataMember]
        public SQLServerConnection ServerSetting { get; set; }

        [DataMember]
        public string CurrentActivity { get; set; }

        [DataMember]
        public string TaskLog { get; set; }

        [DataMember]
        public string DatabaseName { get; set; }

        [DataMember]
        public DateTime CreatingTime { get; set; }

        [DataMember]
        public DateTime ExecutionTime { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public NotificationType NotificationType { get; set; }

        [DataMember]
        public SendEmailSettings SendEmailSettings { get; set; }

        [DataMember]
        public DestinationPath TempPath { get; set; }
        /// <summary>
        /// Separate from TempPath; both are DestinationPath objects and both start null.
        /// </summary>
        [DataMember]
        public DestinationPath Destination { get; set; }
        /// <summary>
        /// A plain string kept next to Destination rather than inside it.
        /// </summary>
        [DataMember]
        public string BackupFilename { get; set; }
        [DataMember]
        public bool DeleteDatabaseAfter { get; set; }
        [DataMember]
        public bool OverwriteExistingBackup { get; set; }

        [DataMember]
        public BackupTableExcludeSettings ExcludeSettings { get; set; }
    }
}
