using System;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;

namespace ZENSANIA.DatabaseManager.Contracts.Interface
{
    /// <summary>
    /// A task the worker queues and runs (successor of IMSDETask, with
    /// <see cref="Model.TaskType"/> and <see cref="Model.TaskState"/>).
    /// </summary>
    public interface ITask
    {
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the type of the task.
        /// </summary>
        TaskType TaskType { get; set; }

        /// <summary>
        /// Gets or sets the task description.
        /// </summary>
        string TaskDescription { get; set; }

        /// <summary>
        /// Gets or sets the state of the task.
        /// </summary>
        TaskState TaskState { get; set; }

        /// <summary>
        /// Gets or sets the percent completed.
        /// </summary>
        int PercentCompleted { get; set; }

        /// <summary>
        /// Gets or sets the server settings.
        /// </summary>
        SQLServerConnection ServerSetting { get; set; }

        /// <summary>
        /// Gets or sets the current activity.
        /// </summary>
        string CurrentActivity { get; set; }

        /// <summary>
        /// Gets or sets the task log.
        /// </summary>
        string TaskLog { get; set; }

        /// <summary>
        /// Gets or sets the name of the database.
        /// </summary>
        string DatabaseName { get; set; }

        /// <summary>
        /// Gets or sets the creating time.
        /// </summary>
        DateTime CreatingTime { get; set; }

        /// <summary>
        /// Gets or sets the execution time.
        /// </summary>
        DateTime ExecutionTime { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// Gets or sets the type of the notification.
        /// </summary>
        NotificationType NotificationType { get; set; }

        /// <summary>
        /// Gets or sets the send email settings.
        /// </summary>
        SendEmailSettings SendEmailSettings { get; set; }

        /// <summary>
        /// Gets or sets the temp path.
        /// </summary>
        DestinationPath TempPath { get; set; }
    }
}
