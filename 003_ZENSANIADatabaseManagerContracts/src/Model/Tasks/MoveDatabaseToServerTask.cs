/*
 * Describes, as an ITask data contract, a job that moves one database from the connection in
 * ServerSetting to a destination server. It has options for renaming, overwriting on the
 * destination and deleting the source. The parameterless constructor sets identity, type, creation
 * time and notification defaults. The convenience constructor chains to it before copying the
 * source database into the task.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using ZENSANIA.DatabaseManager.Contracts.Properties;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Tasks
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(ITask))]
    public class MoveDatabaseToServerTask : ITask
    {
        /// <summary>
        /// CreatingTime uses local DateTime.Now, and SendEmailSettings starts as an empty object,
        /// not null.
        /// </summary>
        public MoveDatabaseToServerTask()
        {
            Id = Guid.NewGuid();
            SendEmailSettings = new SendEmailSettings();
            NotificationType= NotificationType.Toast;
            TaskType = TaskType.MoveDatabaseToServer;
            CreatingTime=DateTime.Now;
        }

        /// <summary>
        /// Both DatabaseName and DestinationDatabaseName start as database.Name, so the copy keeps
        /// its name unless DestinationDatabaseName is changed afterwards. DestinationServer is not
        /// set here and stays null until assigned.
        /// </summary>
        public MoveDatabaseToServerTask([NotNull] SqlDatabase database, [NotNull] DestinationPath tempPath , [NotNull] SQLServerConnection selectedSqlConnection
    
        )
            :this()
        {
            ServerSetting = selectedSqlConnection;
            Database = database;
            // database.Name is read directly, so a null database throws NullReferenceException at
            // this line.
            DestinationDatabaseName =database.Name;
            TempPath = tempPath;
            DatabaseName = database.Name;
            TaskDescription = "Move Database " + database?.Name;

        }

        [DataMember]
        public DateTime CreatingTime { get; set; }

        [DataMember]
        public string CurrentActivity { get; set; }

        [DataMember]
        public SqlDatabase Database { get; set; }

        [DataMember]
        public string DatabaseName { get; set; }

        [DataMember]
        public bool DeleteSource { get; set; }

        [DataMember]
        public string DestinationDatabaseName { get; set; }

        /// <summary>
        /// Separate from ServerSetting, which the constructor fills with the source connection.
        /// </summary>
        [DataMember]
        public SQLServerConnection DestinationServer { get; set; }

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
        public bool OverwriteExistingOnDestination { get; set; }

        [DataMember]
        public string PathToDifferentDrive { get; set; }

        [DataMember]
        public string PathToDiffrentDatabaseLocation { get; set; }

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
