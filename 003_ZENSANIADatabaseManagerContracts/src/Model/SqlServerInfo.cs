using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// Overview of a SQL Server: its databases, drives and version.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(DetailedSqlServerInfo))]
    public class SqlServerInfo
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ServerAdress { get; set; }

        [DataMember]
        public string SqlUsername { get; set; }

        [DataMember]
        public string SqlPassword { get; set; }

        [DataMember]
        public bool IntegratedSecurity { get; set; }

        [DataMember]
        public List<SqlDatabase> SqlDatabases { get; set; }

        /// <summary>
        /// Drives that hold database files.
        /// </summary>
        [DataMember]
        public List<DriveInfo> DriveInfos { get; set; }

        /// <summary>
        /// Every drive of the server.
        /// </summary>
        [DataMember]
        public List<DriveInfo> AllDrives { get; set; }

        [DataMember]
        public string SqlServerVersion { get; set; }

        [DataMember]
        public int? CurrentCompatibilityLevel { get; set; }

        [DataMember]
        public string Edition { get; set; }

        [DataMember]
        public bool IsExpressEdition { get; set; }

        /// <summary>
        /// The server's default folder for database files.
        /// </summary>
        [DataMember]
        public string DatabasesPath { get; set; }
    }

    /// <summary>
    /// Space of one drive of a SQL Server (not <see cref="System.IO.DriveInfo"/>).
    /// </summary>
    [Serializable]
    [DataContract]
    public class DriveInfo
    {
        [DataMember]
        public string Driveletter { get; set; }

        [DataMember]
        public double TotalDiscSpace { get; set; }

        [DataMember]
        public double FreeDiscSpace { get; set; }
    }
}
