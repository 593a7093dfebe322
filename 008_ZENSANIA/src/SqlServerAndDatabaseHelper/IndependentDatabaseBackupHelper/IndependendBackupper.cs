/*
 * Writes a SQL Server database into a zip archive of schema scripts, table data and an XML content
 * description, and rebuilds a database from such an archive. Both operations open an SMO server on
 * the connection from their settings and keep it in a shared BackupperContext, which the script,
 * backup and database helpers read from. Backup runs schema scripting, then data export, and then
 * stores the content object they filled as the last archive entry, with progress split into 0–10
 * and 10–100. Restore reads that content entry first and checks it against the target server
 * version. Only after that may it drop an existing database, create the new one and load the data.
 */
using System;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Ionic.Zlib;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Helpers;
using SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Model;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SerializeHelper;
using SqlServerAndDatabaseHelper.Helper;

namespace SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper
{
    public class IndependendBackupper
    {
		#region IndependendBackupper.Constructors
        /// <summary>
        /// Either callback may be null; both go straight into the context that every helper
        /// receives.
        /// </summary>
        public IndependendBackupper(Action<LogEntry> onLog = null, Action<int> onProgress = null)
	    {
	        Context = new BackupperContext(onLog, onProgress);
	    }

		#endregion IndependendBackupper.Constructors

		#region IndependendBackupper.Methods
        public Result Backup(IndependentSqlBackupSettings backupSettings)
	    {
	        try
	        {
                // Null settings return an error result before anything touches the server.
                if (backupSettings == null) return new Error("Settings not specified");

                LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Debug, "Connecting to server and database " + backupSettings.DatabaseName);
                //Server connectivity check
                Context.SqlConnection = backupSettings.SqlConnection;
                // StatementTimeout is 43200 seconds, or twelve hours, so a single long scripting
                // or data statement may run that long before it fails.
                Context.SmoServer = new Server(new ServerConnection(Context.SqlConnection){StatementTimeout = 43200});

	            Context.Database = Context.SmoServer.Databases[backupSettings.DatabaseName];
	            var content = new IndependentSqlBackupContent();

                var destination = backupSettings.BackupFilePath;
	            // A name not found on the server gives a null database, which also fails this
	            // check. Both checks run before the destination is created, so a failure here
	            // leaves no file behind.
	            if (Context.Database?.IsAccessible != true) return new Error("Database " + backupSettings.DatabaseName + " is not accessible by the current user.");
	            if (!(Context.Database?.Tables?.Count > 0)) return new Error("No Tables found in database " + backupSettings.DatabaseName + ". Please check access rights.");

                LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Debug, "Checking and creating destination");
                var saveFolder = Path.GetDirectoryName(destination);
                // GetDirectoryName yields an empty string for a bare file name; no folder is
                // created then, and the archive is written to the working directory.
                if (!string.IsNullOrWhiteSpace(saveFolder) && !Directory.Exists(saveFolder)) Directory.CreateDirectory(saveFolder);
                LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Success, "Creating destination file (" + destination + ")");
                
                using (var zipStream = new ZipOutputStream(destination))
	            {
	                zipStream.CompressionLevel = CompressionLevel.BestSpeed;
	                // Zip64 is switched on only when an entry or the archive outgrows the 32-bit
	                // zip limits.
	                zipStream.EnableZip64 = Zip64Option.AsNecessary;

                    content.TableExcludeSettings = new TableExcludeSettings()
	                {
	                    ExcludeString = backupSettings.ExcludeTablesString,
	                    Type = backupSettings.ExcludeTablesStringType
	                };

                    LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Debug, "Generating schema scripts");
                    // Progress is split between the helpers: schema scripting reports into 0–10
                    // and data export into 10–100. For example, a helper value of 50 becomes 5
                    // here and 10 + 45 = 55 below.
                    ScriptHelper.CreateCreationScripts(Context, content, zipStream, (i => { return Convert.ToInt32(i / 10); }));

                    LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Debug, "Backing up table contents");
                    BackupHelper.BackupData(Context, backupSettings, content, zipStream, (i => { return 10 + Convert.ToInt32(i * 0.9); }));
                   
                    // Serialized only after both helpers have filled content, so the XML describes
                    // everything they wrote; it becomes the final entry of the archive.
                    var ret = new Serializer().SerializeObjectToXml(content, out var xmlString);
                    if (!ret.Successful) return new Error("Backup content could not be serialized");
	                zipStream.WriteStringToStream(Context.Paths.ContentFile, ret.Successful ? xmlString : null);
	                zipStream.Close();

                    // Read after Close, when every entry, the content file included, has been
                    // written.
                    if (zipStream.OutputUsedZip64)
	                    LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Debug,
                            "Used 64Bit Zip for this backup, 32bit filesize was exceeded");
                }

	            return new Result();
	        }
	        catch (Exception e)
	        {
	            // Any exception becomes a failed result, so callers of Backup get no exceptions; a
	            // partly written archive stays on disk.
	            return new Result(e, false);
	        }
        }

	    /// <summary>
	    /// Restore has no catch block, unlike Backup, so exceptions from SMO, the zip library or
	    /// the helpers reach the caller.
	    /// </summary>
	    public OperationResult Restore(IndependentSqlRestoreSettings restoreSettings)
        {
            #region Parameter Validation

            if (restoreSettings == null)
                return new OperationResult(false, "Settings not specified", null, null);

            //Server connectivity check
            LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Debug, "Connecting to server and database");
            Context.SqlConnection = restoreSettings.SqlConnection;
            Context.SmoServer = new Server(new ServerConnection(Context.SqlConnection) { StatementTimeout = 43200 });

            var destination = restoreSettings.BackupFilePath;

            #endregion Parameter Validation

            if (Context.SmoServer.HostPlatform == "Linux")
            {
                // This changes the caller's settings object, and the helpers read the flag from
                // there.
                restoreSettings.WithoutSubfolder = true;
                LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Warning, "Restoring on Linux system, using WithoutSubfolder method");
            }

            var overwriteExisting = false;
            //Check, ob Datenbank bereits existiert
            if (Context.SmoServer.Databases.Contains(restoreSettings.DatabaseName))
            {
                if (restoreSettings.OverwriteExisting)
                {   
                    LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Success, "Database already exist on Server and will be overwritten");
                    overwriteExisting = true;
                }
                else
                {
                    // The settings object is renamed in place, so creation and data load use the
                    // new name: the original, an underscore and the local time as yyyyMMdd_HHmmss.
                    restoreSettings.DatabaseName = $"{restoreSettings.DatabaseName}_{DateTime.Now:yyyyMMdd_HHmmss}";
                    LogEntryHelpers.Log(Context.OnLog, LogEntry.LogType.Success, "Database already exist, but overwriting ist disabled. Database will be restored under ne unique name (" + restoreSettings.DatabaseName + ")");
                }
            }

            using (var zip = new ZipFile(destination))
            {
                // Found by exact entry name; without it the archive is rejected before anything on
                // the server changes.
                var contentFile = zip.Entries.FirstOrDefault(x => x.FileName == Context.Paths.ContentFile);

                if (contentFile == null) return new OperationResult(false, "No content file found, invalid backup!");

                IndependentSqlBackupContent content;
                using (var zipStream = new MemoryStream())
                {
                    contentFile.Extract(zipStream);
                    var xmlDoc = new Deserializer().OpenFromXmlByteArray<IndependentSqlBackupContent>(zipStream.GetBuffer(), out var ret);
                    // A deserialization failure also stops the restore with the server still
                    // untouched.
                    if (!ret.Successful)
                        return new OperationResult(false, "Backup file content could not be deserialized");
                    content = xmlDoc;
                }

	            #region Compatibility check
	            var sqlServerVersion = Context.SmoServer.Version.ToSqlServerVersion();
                // A schema-creation error recorded for the same SQL Server version as the target
                // blocks the restore; errors recorded for other versions are ignored.
                var incompatible = content.SchemaCreationErrors.FirstOrDefault(x => 
					x.ServerVersion == (int?)sqlServerVersion);
	            if (incompatible != null)
	            {
	                return new OperationResult(false, "This export could not be importet on " + sqlServerVersion.ToVersionName() + " due to database limitations: " + incompatible.Reason);
	            }
	            #endregion

	            // The drop comes only after the content entry was found, read and passed the
	            // version check, so a missing or unreadable content file or a version conflict
	            // never removes an existing database.
	            if (overwriteExisting)
	            {
	                // A failed delete stops the restore before the database is created.
	                var deleteResult = SqlHelper.DeleteDatabaseIfExist(Context.SmoServer, restoreSettings.DatabaseName);
	                if (!deleteResult.Successful) return deleteResult;
	            }

	            // Creation has to come before the data load. If either fails, its result is
	            // returned at once, and whatever earlier steps created stays in place.
	            var dbCreation = DatabaseHelper.CreateDatabase(Context, restoreSettings, zip, content);

                if (!dbCreation.Successful) return dbCreation;

				var contentCreation =
	                BackupHelper.RestoreData(Context, restoreSettings, zip, content);

                if (!contentCreation.Successful) return contentCreation;
	        }

	        return new OperationResult();
	    }
		#endregion IndependendBackupper.Methods

		#region IndependendBackupper.Properties
        /// <summary>
        /// Passed to every helper. Each Backup or Restore call replaces its connection and server,
        /// while the callbacks set in the constructor carry over between calls.
        /// </summary>
        public BackupperContext Context { get; }
		#endregion IndependendBackupper.Properties
	}
}
