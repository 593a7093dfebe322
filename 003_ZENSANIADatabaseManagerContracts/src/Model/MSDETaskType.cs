using System.ComponentModel;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// Data Transfer Task Types
    /// </summary>
    [DataContract]
    public enum MSDETaskType
    {
        /// <summary>
        /// To create a new database
        /// </summary>
        [EnumMember]
        [Description("Create Database")]
        CreateDatabase = 10,

        /// <summary>
        /// To backup an exisiting database
        /// </summary>
        [EnumMember]
        [Description("Backup Database")]
        BackupDatabase = 20,

        /// <summary>
        /// To backup a database SqlVersionindependent
        /// </summary>
        [EnumMember]
        [Description("SQL Server Version independent backup")]
        SqlVersionindependentBackup = 25,

        /// <summary>
        /// To restore a databse from a file
        /// </summary>
        [EnumMember]
        [Description("Restore Database")]
        RestoreDatabase = 30,

        /// <summary>
        /// To restore a databse from a file SqlVersionindependent
        /// </summary>
        [EnumMember]
        [Description("Restore SQL Server Version independent")]
        SqlVersionindependentRestore = 35,

        /// <summary>
        /// To delete a databse
        /// </summary>
        [EnumMember]
        [Description("Delete Database")]
        DeleteDatabse = 40,

        /// <summary>
        /// To modify database settings
        /// </summary>
        [EnumMember]
        [Description("Modify Database")]
        ModifyDatabase = 50,

        /// <summary>
        /// To truncate the log of a databse
        /// </summary>
        [EnumMember]
        [Description("Truncate Log File")]
        TruncateLog = 60,

        /// <summary>
        /// To shrink a database
        /// </summary>
        [EnumMember]
        [Description("Shrink Database File(s)")]
        ShrinkDatabase = 65,

        /// <summary>
        /// To Archive databse file(s) in a zip
        /// </summary>
        [EnumMember]
        [Description("Archive File(s) in Zip")]
        ArchiveInZip = 70,

        /// <summary>
        /// To Set a databse owner
        /// </summary>
        [EnumMember]
        [Description("Set Database Owner")]
        SetDbOwnerTask = 80,

        /// <summary>
        /// Task containing all needed information to move a database to another server.
        /// </summary>
        [EnumMember]
        [Description("Move Database to another Server")]
        MoveDatabaseToServer = 90,

        /// <summary>
        /// Task containing all needed information to execute a custom plugin.
        /// </summary>
        [EnumMember]
        [Description("Executes a custom Plugin")]
        CustomPlugin = 100
    }
}
