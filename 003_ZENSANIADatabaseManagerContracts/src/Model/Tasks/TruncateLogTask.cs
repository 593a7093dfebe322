/*
 * Describes, as an ITask data contract, a job that truncates a database's log on a SQL Server
 * connection. Besides the preset TaskType it holds only the fields shared by the task classes.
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
    public class TruncateLogTask : ITask
    {
        /// <summary>
        /// TaskType is preset so the task is labelled on creation. CreatingTime, NotificationType
        /// and SendEmailSettings keep their defaults (DateTime.MinValue, the zero value and null)
        /// until assigned.
        /// </summary>
        public TruncateLogTask()
        {
            Id = Guid.NewGuid();
            TaskType = TaskType.TruncateLog;
        }

        [DataMember]
        public DateTime CreatingTime { get; set; }

        [DataMember]
        public string CurrentActivity { get; set; }

        [DataMember]
        public string DatabaseName { get; set; }

        [DataMember]
        public DateTime ExecutionTime { get; set; }

        /// <summary>
        /// Replaced by the transmitted value on deserialization, since DataContractSerializer does
        /// not run this constructor.
        /// </summary>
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
