/*
 * Describes, as an ITask data contract, a job that changes settings of one database on a SQL
 * Server connection: its name, compatibility level and online state. Each target value can be left
 * null, so one task can carry any subset of these changes together with the shared progress, log
 * and notification fields.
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
    public class ModifyDatabaseTask : ITask
    {
        /// <summary>
        /// Unlike the other tasks, this constructor sets only Id. TaskType and CreatingTime must be
        /// assigned by the caller.
        /// </summary>
        public ModifyDatabaseTask()
        {
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Nullable, so an unset level stays null and can be told apart from any numeric level.
        /// </summary>
        [DataMember]
        public int? CompatibilityLevel { get; set; }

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
        public string NewDatabaseName { get; set; }

        [DataMember]
        public NotificationType NotificationType { get; set; }

        /// <summary>
        /// Nullable: null means no value was given, which is distinct from an explicit true or
        /// false.
        /// </summary>
        [DataMember]
        public bool? Online { get; set; }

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
