/*
 * Describes one zip-archive job as a serializable data contract that implements ITask. The archive
 * settings (password, compression, delete-after flag, target zip and files to archive) sit beside
 * the shared task members for state, progress, log, notification, server and paths. The
 * constructor gives each new task its own Id and fixes TaskType to ArchiveInZip. Every property is
 * a DataMember, so the whole task travels through DataContract serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Tasks
{
    /// <summary>
    /// Archives files and folders of a destination path in a zip file.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(ITask))]
    public class ArchiveInZipTask : ITask
    {
        /// <summary>
        /// DataContractSerializer does not run this constructor when it reads a task, so a
        /// deserialized task keeps the Id and TaskType it was written with.
        /// </summary>
        public ArchiveInZipTask()
        {
            Id = Guid.NewGuid();
            TaskType = TaskType.ArchiveInZip;
        }

        [DataMember]
        public string ArchivePassword { get; set; }

        [DataMember]
        public Compression Compression { get; set; }

        [DataMember]
        public bool DeleteFileAfter { get; set; }

        /// <summary>
        /// The zip file to write.
        /// </summary>
        [DataMember]
        public DestinationPath DestinationPath { get; set; }

        /// <summary>
        /// The files and folders to put into the zip. Nothing initializes this list, so it stays
        /// null until a caller sets it.
        /// </summary>
        [DataMember]
        public List<ManagedFile> FilesToArchive { get; set; }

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
