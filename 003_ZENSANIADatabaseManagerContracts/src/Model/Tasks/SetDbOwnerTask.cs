/*
 * Describes, as an ITask data contract, a job that makes a given SQL user the owner of a database
 * on a SQL Server connection, alongside the shared progress, log and notification fields.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using System;
using System.Runtime.Serialization;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Tasks
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(ITask))]
    public class SetDbOwnerTask : ITask
    {
        /// <summary>
        /// Presets TaskType so the object is tagged from creation; CreatingTime and
        /// NotificationType are not set and keep their defaults.
        /// </summary>
        public SetDbOwnerTask()
        {
            Id = Guid.NewGuid();
            TaskType = TaskType.SetDbOwnerTask;
        }

        [DataMember]
        public DateTime CreatingTime { get; set; }

        [DataMember]
        public string CurrentActivity { get; set; }

        [DataMember]
        public string DatabaseName { get; set; }

        /// <summary>
        /// Null until assigned; the constructor does not create an owner.
        /// </summary>
        [DataMember]
        public SqlUser DatabaseOwner { get; set; }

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
