/*
 * Holds one database task's identity, target, progress, log and notification settings as plain
 * settable properties that satisfy ITask, with no logic of its own.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using System;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// Only the binary Serializable marker is applied, without DataContract, and no constructor
    /// sets Id, so whoever creates the object must assign it.
    /// </summary>
    [Serializable]
    public class TaskBase : ITask
    {
        public Guid Id { get; set; }

        public TaskType TaskType { get; set; }

        public string TaskDescription { get; set; }

        public TaskState TaskState { get; set; }

        public int PercentCompleted { get; set; } // % complete

        public SQLServerConnection ServerSetting { get; set; }

        public string CurrentActivity { get; set; }

        public string TaskLog { get; set; }

        public string DatabaseName { get; set; }

        public DateTime CreatingTime { get; set; }

        public DateTime ExecutionTime { get; set; }

        public string UserName { get; set; }

        public NotificationType NotificationType { get; set; }

        public SendEmailSettings SendEmailSettings { get; set; }

        public DestinationPath TempPath { get; set; }
    }
}
