using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// A database of a SQL Server. Which details are filled depends on the call that read it
    /// (<see cref="SqlDatabaseDetails"/>).
    /// </summary>
    [Serializable]
    [DataContract]
    public class SqlDatabase
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Owner { get; set; }

        /// <summary>
        /// Size as the reading call reports it (SMO megabytes, or bytes in the server overview).
        /// </summary>
        [DataMember]
        public double Size { get; set; }

        [DataMember]
        public int ActiveConnections { get; set; }

        [DataMember]
        public int Version { get; set; }

        [DataMember]
        public bool AutoShrink { get; set; }

        [DataMember]
        public bool EncryptionEnabled { get; set; }

        [DataMember]
        public bool IsAccessible { get; set; }

        [DataMember]
        public DateTime CreateDate { get; set; }

        [DataMember]
        public string PrimaryFilePath { get; set; }

        [DataMember]
        public bool AssignedToUser { get; set; }

        [DataMember]
        public int? CompatibilityLevel { get; set; }

        [DataMember]
        public bool IsSnapshot { get; set; }

        /// <summary>
        /// For a snapshot, the name of the database it was taken of.
        /// </summary>
        [DataMember]
        public string SourceDatabaseName { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
