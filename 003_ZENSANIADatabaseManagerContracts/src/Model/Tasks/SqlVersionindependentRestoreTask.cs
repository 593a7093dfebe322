/*
 * Describes, as an ITask data contract, a job that restores one database on a SQL Server
 * connection from a backup file. It has overwrite, alternate path, user creation and
 * table-exclusion settings beside the shared progress, log and notification fields.
 */
using System;
using System.Runtime.Serialization;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Tasks
{
    [Serializable]
    [DataContract]
    public class SqlVersionindependentRestoreTask : ITask
    {
        /// <summary>
        /// Only Id is set; TaskType, CreatingTime and NotificationType keep their defaults until
        /// assigned. DataContractSerializer keeps the transmitted Id, since it skips constructors.
        /// </summary>
        public SqlVersionindependentRestoreTask()
        {
            Id = Guid.NewGuid();
        }

        [DataMember]
        public DestinationPath BackupFile { get; set; }

        /// <summary>
        /// Not nullable, unlike the same member of RestoreDatabaseTask, so an unset value reads as
        /// the enum's zero value.
        /// </summary>
        [DataMember]
        public ZensaniaUserCreationType CreateUser { get; set; }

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
        public bool OverwriteExisting { get; set; }

        [DataMember]
        public string PathToDifferentDrive { get; set; }

        [DataMember]
        public string PathToDiffrentDatabaseLocation { get; set; }

        [DataMember]
        public int PercentCompleted { get; set; }

        [DataMember]
        public SendEmailSettings SendEmailSettings { get; set; }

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

        /// <summary>
        /// Null unless assigned; nothing here creates it.
        /// </summary>
        [DataMember]
        public BackupTableExcludeSettings ExcludeSettings { get; set; }
    }
}
