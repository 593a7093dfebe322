/*
 * Describes, as an ITask data contract, a job that restores a database from a backup file on a SQL
 * Server connection. It has options for an archive password, copying to a temp location first,
 * overwriting, alternative paths and user creation.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Tasks
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(ITask))]
    public class RestoreDatabaseTask : ITask
    {
        /// <summary>
        /// Only Id is set; TaskType, CreatingTime, NotificationType and SendEmailSettings stay at
        /// their defaults until assigned. Deserialization keeps the sent Id, since
        /// DataContractSerializer skips constructors.
        /// </summary>
        public RestoreDatabaseTask()
        {
            this.Id = Guid.NewGuid();
        }

        [DataMember]
        public string ArchivePassword { get; set; }

        [DataMember]
        public DestinationPath BackupFile { get; set; }

        [DataMember]
        public bool CopyToTempFirst { get; set; }

        /// <summary>
        /// Nullable, so null stays distinct from every ZensaniaUserCreationType value, including
        /// its zero value; SqlVersionindependentRestoreTask uses a non-nullable member instead.
        /// </summary>
        [DataMember]
        public ZensaniaUserCreationType? CreateUser { get; set; }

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
    }
}
