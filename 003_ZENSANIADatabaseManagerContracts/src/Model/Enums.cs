using System.ComponentModel;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// Type of a task (successor of <see cref="MSDETaskType"/>, same values). Names that callers
    /// use for the same task stand as aliases of one value.
    /// </summary>
    [DataContract]
    public enum TaskType
    {
        [EnumMember]
        [Description("Create Database")]
        CreateDatabase = 10,
        Create = CreateDatabase,

        [EnumMember]
        [Description("Backup Database")]
        BackupDatabase = 20,
        BackupDatabaseTask = BackupDatabase,
        BackupDb = BackupDatabase,

        [EnumMember]
        [Description("SQL Server Version independent backup")]
        SqlVersionindependentBackup = 25,
        SqlVersionindependentBackupTask = SqlVersionindependentBackup,

        [EnumMember]
        [Description("Restore Database")]
        RestoreDatabase = 30,
        Restore = RestoreDatabase,

        [EnumMember]
        [Description("Restore SQL Server Version independent")]
        SqlVersionindependentRestore = 35,
        SqlVersionIndependentRestore = SqlVersionindependentRestore,

        [EnumMember]
        [Description("Delete Database")]
        DeleteDatabase = 40,
        DeleteDatabaseTask = DeleteDatabase,
        Delete = DeleteDatabase,

        [EnumMember]
        [Description("Modify Database")]
        ModifyDatabase = 50,
        ModifyDatabaseTask = ModifyDatabase,

        [EnumMember]
        [Description("Truncate Log File")]
        TruncateLog = 60,

        [EnumMember]
        [Description("Shrink Database File(s)")]
        ShrinkDatabase = 65,

        [EnumMember]
        [Description("Archive File(s) in Zip")]
        ArchiveInZip = 70,

        [EnumMember]
        [Description("Set Database Owner")]
        SetDbOwnerTask = 80,
        SetDbOwner = SetDbOwnerTask,

        [EnumMember]
        [Description("Move Database to another Server")]
        MoveDatabaseToServer = 90,

        [EnumMember]
        [Description("Move Database Files")]
        MoveDatabaseFiles = 95,

        [EnumMember]
        [Description("Executes a custom Plugin")]
        CustomPlugin = 100,

        [EnumMember]
        [Description("Create Snapshot")]
        CreateSnapshot = 110,

        [EnumMember]
        [Description("Restore Snapshot")]
        RestoreSnapshot = 120,

        [EnumMember]
        [Description("Drop Snapshot")]
        DropSnapshot = 130,

        [EnumMember]
        [Description("Apply Snapshot")]
        ApplySnapshot = 140,

        [EnumMember]
        [Description("Backup Database and Files")]
        BackupDbAndFiles = 150,

        [EnumMember]
        [Description("Backup Files")]
        BackupFiles = 160,

        [EnumMember]
        [Description("Delete old Backups")]
        DeleteOldBackups = 170,

        [EnumMember]
        [Description("Delete Group")]
        DeleteGroup = 180,

        [EnumMember]
        [Description("Detach Database")]
        DetachDb = 190,

        [EnumMember]
        [Description("Load Settings")]
        LoadSettings = 200,

        [EnumMember]
        [Description("Save Settings")]
        SaveSettings = 210,

        [EnumMember]
        [Description("Release unallocated Space")]
        ReleaseUnallocatedSpace = 220,

        [EnumMember]
        [Description("Set Database Compatibility")]
        SetDbCompatibility = 230,

        [EnumMember]
        [Description("Set Database Recovery Model")]
        SetDbRecoveryMod = 240,

        [EnumMember]
        [Description("Set Database Version")]
        SetDbVersion = 250
    }

    /// <summary>
    /// State of a task (successor of <see cref="MSDETaskStatus"/>, same values). Names that callers
    /// use for the same state stand as aliases of one value.
    /// </summary>
    [DataContract]
    public enum TaskState
    {
        [EnumMember]
        [Description("Waiting")]
        Waiting = 0,
        Queued = Waiting,
        Pending = Waiting,
        Unprocessed = Waiting,

        [EnumMember]
        [Description("Running")]
        Running = 1,
        Executing = Running,

        [EnumMember]
        [Description("Completed")]
        Completed = 2,
        Done = Completed,
        Successful = Completed,

        [EnumMember]
        [Description("Error")]
        Error = 3,
        Failed = Error,
        ErrorOccured = Error,

        [EnumMember]
        [Description("Aborted")]
        Aborted = 4
    }

    /// <summary>
    /// How the user is told that a task has ended.
    /// </summary>
    [DataContract]
    public enum NotificationType
    {
        [EnumMember]
        [Description("None")]
        None = 0,

        [EnumMember]
        [Description("Toast")]
        ToastNotification = 1,
        Toast = ToastNotification,
        ShowNotification = ToastNotification,
        TrayPopup = ToastNotification,

        [EnumMember]
        [Description("Email")]
        EmailNotification = 2,
        Email = EmailNotification,
        EmailViaServer = EmailNotification
    }

    /// <summary>
    /// Kind of an entry of a scanned destination path (successor of <see cref="MsdeFileType"/>,
    /// same values).
    /// </summary>
    [DataContract]
    public enum ManagedFileType
    {
        [EnumMember]
        [Description("File")]
        File = 0,
        Database = File,
        MsSqlServerDatabaseBackup = File,

        [EnumMember]
        [Description("Folder")]
        Folder = 1,
        Directory = Folder,

        [EnumMember]
        [Description("Root")]
        Root = 2,
        DestinationRoot = Root,
        DestinationPath = Root,

        [EnumMember]
        [Description("Error")]
        Error = 3,

        [EnumMember]
        [Description("Task Log File")]
        TaskLogFile = 4,

        [EnumMember]
        [Description("Version")]
        Version = 5
    }

    /// <summary>
    /// Details to read per database when listing databases.
    /// </summary>
    [DataContract]
    public enum SqlDatabaseDetails
    {
        [EnumMember] Owner,
        [EnumMember] Size,
        [EnumMember] ActiveConnections,
        [EnumMember] Version,
        [EnumMember] AutoShrink,
        [EnumMember] Encryption,
        TDE = Encryption,
        [EnumMember] IsAccessible,
        [EnumMember] CreateDate,
        [EnumMember] PrimaryFilePath,
        [EnumMember] Users
    }

    /// <summary>
    /// How the files of a database are shrunk.
    /// </summary>
    [DataContract]
    public enum ShrinkDatabaseMode
    {
        [EnumMember]
        [Description("Default")]
        Default = 0,

        [EnumMember]
        [Description("No truncate")]
        NoTruncate = 1,

        [EnumMember]
        [Description("Truncate only")]
        TruncateOnly = 2,

        [EnumMember]
        [Description("Empty file")]
        EmptyFile = 3,

        [EnumMember]
        [Description("No shrink")]
        NoShrink = 4
    }

    /// <summary>
    /// Whether a restore creates the ZENSANIA login and makes it the database owner.
    /// </summary>
    [DataContract]
    public enum ZensaniaUserCreationType
    {
        [EnumMember] None = 0,
        [EnumMember] Create = 1,
        [EnumMember] CreateAndSetAsOwner = 2
    }

    /// <summary>
    /// Compression of a database backup.
    /// </summary>
    [DataContract]
    public enum BackupCompressionType
    {
        [EnumMember]
        [Description("None")]
        None = 0,

        [EnumMember]
        [Description("SQL Server Compression")]
        Backup = 1,

        [EnumMember]
        [Description("Password protected Zip")]
        ArchiveInZip = 2,
        PasswordProtectedZip = ArchiveInZip
    }

    /// <summary>
    /// Compression of a zip archive.
    /// </summary>
    [DataContract]
    public enum Compression
    {
        [EnumMember] Normal = 0,
        [EnumMember] High = 1,
        Higher = High,
        [EnumMember] Maximum = 2
    }

    /// <summary>
    /// How an exclude string matches table names. DefaultExcludes leaves the rule to the backup
    /// helper; the other values are those of the helper's own enum.
    /// </summary>
    [DataContract]
    public enum ExcludeStringType
    {
        [EnumMember] DefaultExcludes = 0,
        [EnumMember] Exact = 10,
        [EnumMember] Contains = 20,
        [EnumMember] StartsWith = 30,
        [EnumMember] EndsWith = 40,
        [EnumMember] Regex = 50
    }

    /// <summary>
    /// Areas of the UI whose window state is kept in <see cref="UiState"/>.
    /// </summary>
    public enum UiStateArea
    {
        App,
        MainWindow,
        Servers,
        LastUsedConnections,
        TableContentsWindow
    }
}
