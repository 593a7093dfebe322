/*
 * Extends SqlServerInfo with server details for data contract transport: backup directory,
 * version, memory figures, language, network name, OS version and status.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    [DataContract]
    public class DetailedSqlServerInfo : SqlServerInfo
    {
        [DataMember]
        public string BackupDirectory { get; set; }

        /// <summary>
        /// ReadOnly(true) only tells property-grid style editors to show the value as non-editable.
        /// Code can still set it, and BackupDirectory, lacking the attribute, stays editable there.
        /// </summary>
        [DataMember]
        [ReadOnly(true)]
        public string Version { get; set; }

        [DataMember]
        [ReadOnly(true)]
        public long PhysicalMemoryOfSystem { get; set; }

        [DataMember]
        [ReadOnly(true)]
        public string Language { get; set; }

        [DataMember]
        [ReadOnly(true)]
        public string NetName { get; set; }

        [DataMember]
        [ReadOnly(true)]
        public string OSVersion { get; set; }

        [DataMember]
        [ReadOnly(true)]
        public long PhysicalMemoryUsageBySqlServer { get; set; }

        [DataMember]
        [ReadOnly(true)]
        public string Status { get; set; }
    }
}
