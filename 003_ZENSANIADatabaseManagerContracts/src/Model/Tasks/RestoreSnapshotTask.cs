/*
 * Describes, as an ITask data contract, a job that restores a database from a snapshot on a SQL
 * Server connection. It has the same members as DropSnapshotTask: SnapshotDatabaseName and
 * KillOpenConnections beside the shared progress, log and notification fields.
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
    public class RestoreSnapshotTask : ITask
    {
        /// <summary>
        /// Sets only Id; TaskType stays at its zero value and CreatingTime at DateTime.MinValue
        /// until the caller assigns them.
        /// </summary>
        public RestoreSnapshotTask()
        {
            Id = Guid.NewGuid();
        }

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

        /// <summary>
        /// False unless set, which is also what a payload without this member yields.
        /// </summary>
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
