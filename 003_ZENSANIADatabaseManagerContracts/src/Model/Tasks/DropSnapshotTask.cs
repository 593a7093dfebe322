/*
 * Describes, as a serializable data contract implementing ITask, a job that drops a database
 * snapshot on a SQL Server connection. It carries the target, progress, log text and notification
 * settings. Besides the fields shared by the task classes it adds SnapshotDatabaseName and
 * KillOpenConnections.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Tasks
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(ITask))]
    public class DropSnapshotTask : ITask
    {
        /// <summary>
        /// Sets only Id. TaskType, CreatingTime, NotificationType and SendEmailSettings keep their
        /// defaults (zero enum values, DateTime.MinValue, null) until the caller assigns them.
        /// </summary>
        public DropSnapshotTask()
        {
            this.Id = Guid.NewGuid();
        }

        /// <summary>
        /// DataContractSerializer does not run the constructor when reading, so a deserialized task
        /// keeps the transmitted Id rather than a new one.
        /// </summary>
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
        public bool KillOpenConnections { get; set; }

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

        [DataMember]
        public SQLServerConnection ServerSetting { get; set; }

        [DataMember]
        public string SnapshotDatabaseName { get; set; }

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
