/*
 * Describes a request to apply a snapshot to a database as a serializable data contract. The
 * constructor gives each new instance its own Id, and the caller or the code that runs and reports
 * on the task fills in every other field.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Tasks
{
    /// <summary>
    /// Because DataContract is present, only members marked DataMember are written. None of them
    /// sets Order, so they are serialized alphabetically by name.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(ITask))]
    public class ApplySnapshotTask : ITask
    {
        /// <summary>
        /// DataContractSerializer does not call this constructor when reading, so a deserialized
        /// task keeps the Id it was sent with.
        /// </summary>
        public ApplySnapshotTask() { Id = Guid.NewGuid(); }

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
