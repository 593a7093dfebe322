/*
 * Describes, as an ITask data contract, a job that moves the files of a list of databases on a SQL
 * Server connection to a destination path. The parameterless constructor sets identity, type,
 * creation time and notification defaults. The convenience constructor chains to it and then fills
 * in the connection, database list, temp path and destination. Unlike the other task classes here,
 * its members carry explicit DataMember orders.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using ZENSANIA.DatabaseManager.Contracts.Properties;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Tasks
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(ITask))]
    public class MoveDatabaseFilesTask : ITask
    {
        /// <summary>
        /// CreatingTime is local time from DateTime.Now, and SendEmailSettings starts as an empty
        /// object rather than null.
        /// </summary>
        public MoveDatabaseFilesTask()
        {
            Id = Guid.NewGuid();
            SendEmailSettings = new SendEmailSettings();
            NotificationType= NotificationType.Toast;
            TaskType = TaskType.MoveDatabaseFiles;
            CreatingTime=DateTime.Now;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the defaults are already in place;
        /// DatabaseName is not set here.
        /// </summary>
        public MoveDatabaseFilesTask([NotNull] List<SqlDatabase> databases, [NotNull] DestinationPath tempPath , [NotNull] SQLServerConnection selectedSqlConnection, string destinationPath
    
        )
            :this()
        {
            ServerSetting = selectedSqlConnection;
            DestinationPath = destinationPath;
            Databases = databases;
            TempPath = tempPath;
            // string.Join writes each SqlDatabase through its ToString, separated by ", ". A null
            // list throws ArgumentNullException here, and an empty one gives "Move Databases ".
            TaskDescription = "Move Databases " + string.Join(", ", databases);

        }

        /// <summary>
        /// The Order values fix the serialized member sequence from 1 to 17; a new member should
        /// take the next number so the existing order is kept.
        /// </summary>
        [DataMember(Order = 1)]
        public Guid Id { get; set; }

        [DataMember(Order = 2)]
        public TaskType TaskType { get; set; }

        [DataMember(Order = 3)]
        public string TaskDescription { get; set; }

        [DataMember(Order = 4)]
        public TaskState TaskState { get; set; }

        [DataMember(Order = 5)]
        public int PercentCompleted { get; set; }

        [DataMember(Order = 6)]
        public SQLServerConnection ServerSetting { get; set; }

        [DataMember(Order = 7)]
        public string CurrentActivity { get; set; }

        [DataMember(Order = 8)]
        public string TaskLog { get; set; }

        [DataMember(Order = 9)]
        public string DatabaseName { get; set; }

        [DataMember(Order = 10)]
        public DateTime CreatingTime { get; set; }

        [DataMember(Order = 11)]
        public DateTime ExecutionTime { get; set; }

        [DataMember(Order = 12)]
        public string UserName { get; set; }

        [DataMember(Order = 13)]
        public NotificationType NotificationType { get; set; }

        [DataMember(Order = 14)]
        public SendEmailSettings SendEmailSettings { get; set; }

        [DataMember(Order = 15)]
        public DestinationPath TempPath { get; set; }

        [DataMember(Order = 16)]
        public List<SqlDatabase> Databases { get; set; }

        [DataMember(Order = 17)]
        public string DestinationPath { get; set; }

    }
}
