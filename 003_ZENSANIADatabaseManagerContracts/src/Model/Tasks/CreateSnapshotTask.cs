/*
 * Describes a request to create a snapshot of a database as a serializable data contract. It has
 * the same members as the apply-snapshot task, including the connection flag and the snapshot
 * name. The constructor assigns a fresh Id, and the caller fills in the rest.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Tasks
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(ITask))]
    public class CreateSnapshotTask : ITask
    {
        /// <summary>
        /// Each construction yields a new Guid. Deserialization bypasses this constructor and
        /// restores the Id that was sent instead.
        /// </summary>
        public CreateSnapshotTask() { Id = Guid.NewGuid(); }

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
        /// Defaults to false. As a DataMember it travels with the task, so whatever executes the
        /// task can read it.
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
