/*
 * Describes, as an ITask data contract, a job that shrinks a database on a SQL Server connection.
 * It chooses data files, log files, a target free-space percentage and a shrink mode. The
 * constructor turns both file kinds on, sets 10 percent and selects Default mode.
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
    public class ShrinkDatabaseTask : ITask
    {
        /// <summary>
        /// These defaults apply only to objects built in code. DataContractSerializer skips
        /// constructors, so a payload missing ShrinkDataFiles, ShrinkLogFiles or
        /// TargetFreeSpacePercent yields false or 0 rather than true or 10.
        /// </summary>
        public ShrinkDatabaseTask()
        {
            Id = Guid.NewGuid();
            TaskType = TaskType.ShrinkDatabase;
            ShrinkDataFiles = true;
            ShrinkLogFiles = true;
            TargetFreeSpacePercent = 10;
            ShrinkMode = ShrinkDatabaseMode.Default;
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

        [DataMember]
        public bool ShrinkDataFiles { get; set; }

        [DataMember]
        public bool ShrinkLogFiles { get; set; }

        /// <summary>
        /// An int with no range check here, so values below 0 or above 100 are stored as given.
        /// </summary>
        [DataMember]
        public int TargetFreeSpacePercent { get; set; }

        [DataMember]
        public ShrinkDatabaseMode ShrinkMode { get; set; }
    }
}
