using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ZENSANIA.DatabaseManager.Contracts.Interface
{
    /// <summary>
    /// Interface for Data Transfer Tasks
    /// </summary>
    [ServiceContract]
    public interface IMSDETask
    {
        #region Properties

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>
        /// The ID.
        /// </value>
        [DataMember]
        Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the type of the MSDE Task.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        [DataMember]
        MSDETaskType MsdeTaskType { get; set; }

        /// <summary>
        /// Gets or sets the task description.
        /// </summary>
        /// <value>
        /// The task description.
        /// </value>
        [DataMember]
        string TaskDescription { get; set; }

        /// <summary>
        /// Gets or sets the MSDE task status.
        /// </summary>
        /// <value>
        /// The MSDE task status.
        /// </value>
        [DataMember]
        MSDETaskStatus MsdeTaskStatus { get; set; }

        /// <summary>
        /// Gets or sets the percent completed.
        /// </summary>
        /// <value>
        /// The percent completed.
        /// </value>
        [DataMember]
        int PercentCompleted { get; set; }

        /// <summary>
        /// Gets or sets the server settings.
        /// </summary>
        /// <value>
        /// The server settings.
        /// </value>
        [DataMember]
        SQLServerConnection ServerSetting { get; set; }

        /// <summary>
        /// Gets or sets the current activity.
        /// </summary>
        /// <value>
        /// The current activity.
        /// </value>
        [DataMember]
        string CurrentActivity { get; set; }

        /// <summary>
        /// Gets or sets the task log.
        /// </summary>
        /// <value>
        /// The task log.
        /// </value>
        [DataMember]
        string TaskLog { get; set; }

        /// <summary>
        /// Gets or sets the name of the database.
        /// </summary>
        /// <value>
        /// The name of the database.
        /// </value>
        [DataMember]
        string DatabaseName { get; set; }

        /// <summary>
        /// Gets or sets the creating time.
        /// </summary>
        /// <value>
        /// The creating time.
        /// </value>
        [DataMember]
        DateTime CreatingTime { get; set; }

        /// <summary>
        /// Gets or sets the execution time.
        /// </summary>
        /// <value>
        /// The execution time.
        /// </value>
        [DataMember]
        DateTime ExecutionTime { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        [DataMember]
        string UserName { get; set; }

        /// <summary>
        /// Gets or sets the type of the notification.
        /// </summary>
        /// <value>
        /// The type of the notification.
        /// </value>
        [DataMember]
        NotificationType NotificationType { get; set; }

        /// <summary>
        /// Gets or sets the send email settings.
        /// </summary>
        /// <value>
        /// The send email settings.
        /// </value>
        [DataMember]
        SendEmailSettings SendEmailSettings { get; set; }

        /// <summary>
        /// Gets or sets the temp path.
        /// </summary>
        /// <value>
        /// The temp path.
        /// </value>
        [DataMember]
        DestinationPath TempPath { get; set; }

        #endregion
    }
}
