/*
 * Defines the shared state passed between the backup class and its helpers, the fixed entry names
 * inside the archive, the settings objects for backup and restore, and the content model that is
 * saved as XML in the archive and read back on restore. The serializable classes form a tree under
 * IndependentSqlBackupContent: tables with their data files, schemas, exclusion rules and
 * per-version schema errors.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Collections.Generic;

namespace ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Model
{
    /// <summary>
    /// The connection, SMO server and database are set by the backup class on each call; the paths
    /// and callbacks are fixed when the context is built.
    /// </summary>
    public class BackupperContext
    {
        public SqlConnection SqlConnection { get; set; }

        public Server SmoServer { get; set; }

        public Database Database { get; set; }

        /// <summary>
        /// Read-only, so every operation on this context uses the same archive entry names.
        /// </summary>
        public BackupperPaths Paths { get; } = new BackupperPaths();
        
        /// <summary>
        /// Handler for logging
        /// </summary>
        public Action<LogEntry> OnLog { get; }

        /// <summary>
        /// Handler for progress bar updates
        /// </summary>
        public Action<int> OnProgress { get; }
        
        /// <summary>
        /// Either callback may be null, because the backup class passes its optional arguments
        /// straight through.
        /// </summary>
        public BackupperContext(Action<LogEntry> onLog, Action<int> onProgress)
        {
            this.OnLog = onLog;
            this.OnProgress = onProgress;
        }
    }

    /// <summary>
    /// Names of entries inside the archive; backup creates the content entry under ContentFile, and
    /// restore finds it by that same name.
    /// </summary>
    public class BackupperPaths
    {
        public readonly string CustomSchemas = "CustomSchemas";

        public readonly string DbStructure = "Schema";
        public readonly string ContentFile = "Content.xml";

        public readonly string Data = "Data";
    }
    
    [Serializable]
    public class ExportTable
    {
        /// <summary>
        /// Created empty by the constructor, so a new table starts with no data files.
        /// </summary>
        public List<BackupFile> BackupFiles { get; set; }

        public long Records { get; set; }

        public long Size { get; set; }

        public string TableName { get; set; }
        
        public ExportTable()
        {
            this.BackupFiles = new List<BackupFile>();
        }
        
        public override string ToString()
        {
            // Falls back to an empty string so that a table without a name still prints.
            return TableName ?? "";
        }
    }
    
    public class BackupFile
    {
        public string Filename { get; set; }

        public int RecordsCount { get; set; }

        public override string ToString()
        {
            return Filename ?? "";
        }
    }

    [Serializable]
    public class ExportSchema
    {
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Path { get; set; }

        public ExportSchema()
        {
        }

        public ExportSchema(string name, string path)
        {
            this.Name = name;
            this.Path = path;
        }
    }
    
    /// <summary>
    /// One record per server version on which schema creation failed; Restore compares
    /// ServerVersion with the version of the target server.
    /// </summary>
    [Serializable]
    public class SchemaCreationError
    {
        public string Reason { get; set; }

        public int ServerVersion { get; set; }

        public override string ToString()
        {
            // Prints only the version number, without the reason.
            return $"{ServerVersion}";
        }

        public SchemaCreationError()
        {
        }

        public SchemaCreationError(int version, string reason)
        {
            this.ServerVersion = version;
            this.Reason = reason;
        }
    }

    /// <summary>
    /// Type is nullable, so no comparison kind has to be set; ExcludedTables starts empty.
    /// </summary>
    [Serializable]
    public class TableExcludeSettings
    {
        public string ExcludeString { get; set; }
        public SqlServerAndDatabaseHelper.Model.Enums.ExcludeStringType? Type { get; set; }
        public List<ExportTable> ExcludedTables { get; set; } = new List<ExportTable>();
    }
    
    /// <summary>
    /// The lists start empty so that a freshly built content object can be filled without null
    /// checks.
    /// </summary>
    [Serializable]
    public class IndependentSqlBackupContent
    {
        public TableExcludeSettings TableExcludeSettings { get; set; }
        public List<int> ImportPossibleInVersion { get; set; } = new List<int>();
        public List<SchemaCreationError> SchemaCreationErrors { get; set; } = new List<SchemaCreationError>();
        public List<ExportSchema> Schemata { get; set; } = new List<ExportSchema>();
        public List<ExportTable> Tables { get; set; } = new List<ExportTable>();
    }
    
    public class IndependentSqlBackupSettings
    {
        public string BackupFilePath { get; set; }

        public string DatabaseName { get; set; }

        public SqlConnection SqlConnection { get; set; }
        public SqlServerAndDatabaseHelper.Model.Enums.ExcludeStringType? ExcludeTablesStringType { get; set; }
        public string ExcludeTablesString { get; set; }

        public IndependentSqlBackupSettings(string backupFilePath, SqlConnection sqlConnection, string databaseName)
        {
            this.BackupFilePath = backupFilePath;
            this.SqlConnection = sqlConnection;
            this.DatabaseName = databaseName;
        }
    }

    public class IndependentSqlRestoreSettings
    {
        public string BackupFilePath { get; set; }

        /// <summary>
        /// Restore may append a timestamp to this name when a database with it already exists and
        /// overwriting is off.
        /// </summary>
        public string DatabaseName { get; set; }

        public bool OverwriteExisting { get; set; }

        public string PathToDifferentDatabaseDrive { get; set; }


        public string PathToDifferentDatabaseLocation { get; set; }

        public SqlConnection SqlConnection { get; set; }

        /// <summary>
        /// Restore sets this to true when the server runs on Linux.
        /// </summary>
        public bool WithoutSubfolder { get; set; }
        public SqlServerAndDatabaseHelper.Model.Enums.ExcludeStringType? ExcludeTablesStringType { get; set; }
        public string ExcludeTablesString { get; set; }


        public IndependentSqlRestoreSettings(string backupFilePath, SqlConnection sqlConnection, string databaseName)
        {
            this.BackupFilePath = backupFilePath;
            this.SqlConnection = sqlConnection;
            this.DatabaseName = databaseName;
        }
    }
}
