/*
 * Writes a SQL Server database into a zip archive of schema scripts, table data and an XML content
 * description, and rebuilds a database from such an archive. Both Backup and Restore first store
 * the connection and an SMO server in the shared Context, which the helper classes then read along
 * with the archive. Backup scripts the schema before it exports the data, and it writes the
 * content XML last, after the helpers have filled it. Restore validates the archive and reads the
 * content XML before it drops any existing database, then creates the schema and restores the data
 * in that order.
 */
using System;
using System.Linq;
using ZENSANIA.DataTransfer.DTO.Common;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.IO.Compression;
using ZENSANIA.SerializeHelper;
using ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Helpers;
using ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Model;
using ZENSANIA.SqlServerAndDatabaseHelper.Model;
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper
{
    public class IndependendBackupper
    {
        /// <summary>
        /// Holds the connection, SMO objects, archive entry names and callbacks that the helpers
        /// use; each Backup or Restore call replaces the connection and server stored here.
        /// </summary>
        public BackupperContext Context { get; }

        /// <summary>
        /// Both callbacks are optional and are passed unchanged into the context.
        /// </summary>
        public IndependendBackupper(Action<LogEntry> onLog = null, Action<int> onProgress = null)
        {
            this.Context = new BackupperContext(onLog, onProgress);
        }

        /// <summary>
        /// Returns a failed Result for missing settings, a missing or inaccessible database, or a
        /// database with no visible tables; any exception thrown along the way is caught and
        /// returned as a failed Result too.
        /// </summary>
        public Result Backup(IndependentSqlBackupSettings backupSettings)
        {
            try
            {
                if (backupSettings == null)
                {
                    return new Error("Settings not specified");
                }
                
                LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Trace, $"Connecting to server and database {backupSettings.DatabaseName}");

                this.Context.SqlConnection = backupSettings.SqlConnection;
                // The statement timeout is given in seconds, so 43200 allows each statement up to
                // 12 hours.
                this.Context.SmoServer = new Server(new ServerConnection(Context.SqlConnection){StatementTimeout = 43200});
                this.Context.Database = Context.SmoServer.Databases[backupSettings.DatabaseName];

                var content = new IndependentSqlBackupContent();

                var backupFile = backupSettings.BackupFilePath;
                
                // A null database and an inaccessible one both fail this check, because null
                // compared with true is not equal.
                if (this.Context.Database?.IsAccessible != true)
                {
                    return new Error($"Database {backupSettings.DatabaseName} is not accessible by the current user.");
                }

                // A null table collection counts the same as zero tables, so both cases return
                // this error.
                if (!(this.Context.Database.Tables?.Count > 0))
                {
                    return new Error($"No Tables found in database {backupSettings.DatabaseName}. Please check access rights.");
                }

                LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Trace, "Checking and creating destination");

                var folderPath = Path.GetDirectoryName(backupFile);

                // A bare file name gives an empty directory, so nothing is created and the file is
                // written relative to the working directory.
                if (!string.IsNullOrWhiteSpace(folderPath) && !Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Info, $"Creating destination file ({backupFile})");

                // FileMode.Create overwrites any file already at this path.
                using (var fileStream = new FileStream(backupFile, FileMode.Create, FileAccess.Write))
                {
                    using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Create))
                    {
                        // Storing the exclusion rules in the content keeps them inside the archive
                        // alongside the data.
                        content.TableExcludeSettings = new TableExcludeSettings()
                        {
                            ExcludeString = backupSettings.ExcludeTablesString,
                            Type = backupSettings.ExcludeTablesStringType
                        };

                        LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Trace, "Generating schema scripts");

                        // Schema scripting reports into the first tenth of the overall progress: a
                        // helper value of 50 is reported as 5.
                        Helpers.ScriptHelper.CreateCreationScripts(Context, content, archive, (i) => Convert.ToInt32(i / 10));

                        LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Trace, "Backing up table contents");

                        // Data export fills the remaining range: a helper value of 50 maps to 10 +
                        // 45 = 55, and 100 maps to 10 + 90 = 100.
                        Helpers.BackupHelper.BackupData(Context, backupSettings, content, archive, (i) => 10 + Convert.ToInt32(i * 0.9));

                        // save content file
                        var serializeResult = new Serializer().SerializeObjectToXml(content, out var contentContent);

                        // On this return the using blocks still close the archive, but without the
                        // content entry that Restore looks for.
                        if (!serializeResult.Successful)
                        {
                            return new Error("Backup content could not be serialized");
                        }

                        // The entry is created only after serialization has succeeded.
                        var contentFile = archive.CreateEntry(Context.Paths.ContentFile, CompressionLevel.Fastest);

                        if (serializeResult.Successful)
                        {
                            // The entry stream is disposed at the end of this block, before the
                            // archive itself is disposed and written out.
                            using var entryStream = contentFile.Open();

                            // Serialisiertes XML in das Archiv schreiben
                            var bytes = System.Text.Encoding.UTF8.GetBytes(contentContent);
                            // The XML is written as UTF-8 bytes without a byte order mark, since
                            // GetBytes adds none.
                            entryStream.Write(bytes);
                        }
                    }
                }

                return new Result();
            }
            catch (Exception ex)
            {
                // Keeps the exception inside the result rather than letting it reach the caller.
                return new Result(ex);
            }
        }

        /// <summary>
        /// Unlike Backup, this method catches no exceptions, so SMO, IO and helper failures reach
        /// the caller; it may also change the DatabaseName and WithoutSubfolder values of the
        /// passed settings.
        /// </summary>
        public OperationResult Restore(IndependentSqlRestoreSettings restoreSettings)
        {
            if (restoreSettings == null)
            {
                return new OperationResult(false, "Settings not specified");
            }
            
            LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Trace, "Connecting to server and database");

            this.Context.SqlConnection = restoreSettings.SqlConnection;
            this.Context.SmoServer = new Server(new ServerConnection(Context.SqlConnection){StatementTimeout = 43200});

            var backupFile = restoreSettings.BackupFilePath;

            // On a Linux host the caller's settings are switched to the WithoutSubfolder layout,
            // whatever was requested.
            if (Context.SmoServer.HostPlatform == "Linux")
            {
                restoreSettings.WithoutSubfolder = true;
                LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Warning, "Restoring on Linux system, using WithoutSubfolder method");
            }
            
            var overwriteExisting = false;
            // Check existing database
            if (Context.SmoServer.Databases.Contains(restoreSettings.DatabaseName))
            {
                if (restoreSettings.OverwriteExisting)
                {
                    LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Info, "Database already exist on Server and will be overwritten");
                    overwriteExisting = true;
                }
                else
                {
                    // Appends an underscore and the local time in yyyyMMdd_HHmmss form; the caller
                    // sees the new name in the settings afterwards.
                    restoreSettings.DatabaseName += $"_{DateTime.Now:yyyyMMdd_HHmmss}";
                    LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Info, $"Database already exist, but overwriting ist disabled. Database will be restored under ne unique name ({restoreSettings.DatabaseName})");
                }
            }

            // Validation runs before the archive is opened here and before anything on the server
            // is changed.
            var validateResult = InbakArchiveValidator.Validate(backupFile);

            if (!validateResult.Successful)
            {
                return validateResult;
            }
            
            using (var fileStream = new FileStream(backupFile, FileMode.Open, FileAccess.Read))
            {
                using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Read))
                {
                    // Only an entry whose full path equals the content file name at the archive
                    // root matches.
                    var contentFile = archive.Entries.FirstOrDefault(x => x.FullName == Context.Paths.ContentFile);

                    if (contentFile == null)
                    {
                        return new OperationResult(false, "No content file found, invalid backup!");
                    }

                    // Load content file
                    IndependentSqlBackupContent content;

                    // The entry is copied into memory because the deserializer takes a byte array.
                    using (var contentStream = new MemoryStream())
                    {
                        using (var entryStream = contentFile.Open())
                        {
                            entryStream.CopyTo(contentStream);
                        }
                        
                        content = new ZENSANIA.SerializeHelper.Deserializer().OpenFromXmlByteArray<IndependentSqlBackupContent>(contentStream.ToArray(), out var serialzeResult);

                        if (!serialzeResult.Successful)
                        {
                            return new OperationResult(false, "Backup file content could not be deserialized");
                        }
                    }
                    
                    //Check Compability
                    var serverVersionNr = this.Context.SmoServer.Version.ToSqlServerVersion();

                    // Backup records, per server version, why the schema could not be created
                    // there; a record for the target server's version blocks the restore.
                    var incompatibility = content.SchemaCreationErrors.FirstOrDefault(x => x.ServerVersion == (int?)serverVersionNr);

                    if (incompatibility != null)
                    {
                        return new OperationResult(false, $"This export could not be importet on {serverVersionNr.ToVersionName()} due to database limitations: {incompatibility.Reason}");
                    }

                    if (overwriteExisting)
                    {
                        // The existing database is dropped only after the archive has been
                        // validated and read.
                        var deleteResult = SqlHelper.DeleteDatabaseIfExist(Context.SmoServer, restoreSettings.DatabaseName);

                        if (!deleteResult.Successful)
                        {
                            return deleteResult;
                        }
                    }

                    // Create Database
                    var createDatabaseResult = DatabaseHelper.CreateDatabase(Context, restoreSettings, archive, content);

                    if (!createDatabaseResult.Successful)
                    {
                        return createDatabaseResult;
                    }

                    // Data Restore
                    var backupResult = BackupHelper.RestoreData(Context, restoreSettings, archive, content);

                    if (!backupResult.Successful)
                    {
                        return backupResult;
                    }
                }
            }
            
            return new OperationResult();
        }
    }
}
