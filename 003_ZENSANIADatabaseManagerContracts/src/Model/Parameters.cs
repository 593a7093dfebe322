using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// Attaches one database from the given files.
    /// </summary>
    [DataContract]
    public class AttachDatabaseParameter
    {
        [DataMember]
        public SQLServerConnection SqlServerConnection { get; set; }

        [DataMember]
        public string DatabaseName { get; set; }

        [DataMember]
        public string[] DatabaseFiles { get; set; }
    }

    [DataContract]
    public class AttachDatabaseReturnParameter
    {
    }

    /// <summary>
    /// Re-attaches the databases of a detach mapping below a new base path.
    /// </summary>
    [DataContract]
    public class BatchAttachDatabaseParameter
    {
        [DataMember]
        public SQLServerConnection SqlServerConnection { get; set; }

        [DataMember]
        public DetachedDatabasesCollection DetachedDatabasesCollection { get; set; }

        [DataMember]
        public string LocalBasePath { get; set; }
    }

    [DataContract]
    public class BatchAttachDatabaseReturnParameter
    {
    }

    /// <summary>
    /// Attaches every database file found below a folder.
    /// </summary>
    [DataContract]
    public class AttachFolderParameter
    {
        [DataMember]
        public SQLServerConnection SqlServerConnection { get; set; }

        [DataMember]
        public string FolderToAttach { get; set; }

        /// <summary>
        /// When set, the files are attached from this base path on the server instead of the folder.
        /// </summary>
        [DataMember]
        public string OverwriteBasePath { get; set; }
    }

    [DataContract]
    public class AttachFolderReturnParameter
    {
    }

    /// <summary>
    /// Detaches the given databases.
    /// </summary>
    [DataContract]
    public class DetachDatabaseParameter
    {
        [DataMember]
        public SQLServerConnection SqlServerConnection { get; set; }

        [DataMember]
        public List<SqlDatabase> SqlDatabases { get; set; }
    }

    /// <summary>
    /// The mapping of the detached databases, to attach them again later.
    /// </summary>
    [DataContract]
    public class DetachDatabaseReturnParameter
    {
        [DataMember]
        public DetachedDatabasesCollection DatabaseMappings { get; set; }
    }

    [DataContract]
    public class DiscoverSqlServersParameter
    {
    }

    [DataContract]
    public class DiscoverSqlServersReturnParameter
    {
        [DataMember]
        public List<SQLServerConnection> DiscoveredServers { get; set; } = new();
    }
}
