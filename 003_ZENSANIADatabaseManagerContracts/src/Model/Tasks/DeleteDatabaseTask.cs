/*
 * Describes a request to delete a database as a serializable data contract. Unlike the snapshot
 * tasks, it has no connection flag or snapshot name. The constructor assigns a fresh Id, while the
 * caller sets the target database, the server connection and the notification settings.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Tasks
{
    /// <summary>
    /// Only DataMember properties are serialized, and they are written in alphabetical order
    /// because no Order is given.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(ITask))]
    public class DeleteDatabaseTask : ITask
    {
        /// <summary>
        /// A deserialized instance skips this constructor and keeps the Id it was sent with.
        /// </summary>
        public DeleteDatabaseTask() { Id = Guid.NewGuid(); }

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
