/*
 * Creates and restores a SQL Server backup packed into a single zip archive, built from scripts
 * and row data rather than a native backup. StartIndependentDatabaseBackup opens an SMO connection
 * and scripts all tables once for each SqlServerVersion value, then scripts each non-system
 * schema. It then dumps every table's rows as serialized DataTable entries and finally writes an
 * XML manifest, Content.xml, listing the tables, their backup files, the excluded tables and the
 * versions for which scripting worked or failed. Restore reads that manifest first and stops if
 * the local server version is recorded as a scripting failure. Otherwise it creates the database,
 * runs the schema scripts and the table script matching the local version, and bulk-copies every
 * backup file back with foreign keys disabled. Progress goes to onProgress as 0 to 100, and
 * messages go to onLog.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SerializeHelper;
using ZENSANIA.SerializeHelper.Model;
using Ionic.Zip;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using SqlServerAndDatabaseHelper.Helper;
using SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Model;
using SqlServerAndDatabaseHelper.Model.Enums;
using Database = Microsoft.SqlServer.Management.Smo.Database;
using Table = Microsoft.SqlServer.Management.Smo.Table;

namespace SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper
{
    /// <summary>
    /// Holds no static fields besides the manifest name; all state of a run travels in the zip
    /// archive and in the IndependentSqlBackupContent object passed between the private steps.
    /// </summary>
    [Obsolete("Was replaced with new instance based Backupper")]
    public static class IndependentDatabaseBackupHelper
    {
        /// <summary>
        /// Name of the manifest entry. Backup writes it last, and Restore looks for it first,
        /// rejecting any archive that lacks it.
        /// </summary>
        private const string ContentFilePath = "Content.xml";

        /// <summary>
        /// Builds the archive at backupSettings.BackupFilePath and reports problems as a failed
        /// OperationResult rather than throwing. Progress is split 10/90: schema scripting covers 0
        /// to 10 and data export covers 10 to 100.
        /// </summary>
        public static OperationResult StartIndependentDatabaseBackup(IndependentSqlBackupSettings backupSettings,
            Action<LogEntry> onLog = null,
            Action<int> onProgress = null)
        {
            try
            {
                if (backupSettings == null)
                {
                    return new OperationResult(false, "Settings not specified");
                }

                LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Connecting to server and database {backupSettings.DatabaseName}");

                // StatementTimeout is in seconds, so 43200 lets scripting and queries run for up
                // to 12 hours. The settings' SqlConnection object is handed to SMO here and used
                // again by BackupData for the data queries.
                Microsoft.SqlServer.Management.Smo.Server smoServer = new Microsoft.SqlServer.Management.Smo.Server(new ServerConnection(backupSettings.SqlConnection) { StatementTimeout = 43200 });
                Database smoDatabase = smoServer.Databases[backupSettings.DatabaseName];
                IndependentSqlBackupContent backupContent = new IndependentSqlBackupContent();

                string destinationFile = backupSettings.BackupFilePath;

                // A null database from the indexer above also lands here, because the
                // null-conditional result is not true.
                if (smoDatabase?.IsAccessible != true)
                    return new OperationResult(false, $"Database {backupSettings.DatabaseName} is not accessible by the current user.");
                // Zero tables is reported as a rights problem because nothing could be backed up.
                // A null Tables collection also fails, since the lifted comparison yields false.
                if (!(smoDatabase.Tables?.Count > 0))
                    return new OperationResult(false, $"No Tables found in database {backupSettings.DatabaseName}. Please check access rights.");

                LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Checking and creating destination");
                // A bare file name gives an empty directory, so no folder is created and the
                // archive goes to the working directory.
                string destionationDirectory = Path.GetDirectoryName(destinationFile);

                if (!string.IsNullOrWhiteSpace(destionationDirectory) && !Directory.Exists(destionationDirectory))
                    Directory.CreateDirectory(destionationDirectory);

                LogEntryHelpers.Log(onLog, LogEntry.LogType.Progress, $"Creating destination file ({destinationFile})");

                // BestSpeed favours time over size. Zip64 is switched on only when an entry or the
                // archive outgrows the 32-bit zip limits.
                ZipOutputStream zipOutputStream = new ZipOutputStream(destinationFile);
                zipOutputStream.CompressionLevel = Ionic.Zlib.CompressionLevel.BestSpeed;
                zipOutputStream.EnableZip64 = Zip64Option.AsNecessary;
                using (zipOutputStream)
                {
                    backupContent.TableExcludeSettings = new TableExcludeSettings
                    {
                        ExcludeString = backupSettings.ExcludeTablesString,
                        Type = backupSettings.ExcludeTablesStringType
                    };
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Generating schema scripts");
                    // Schema progress i (0 to 100) is reported as i / 10 with integer division, so
                    // 55 reports 5 and 100 reports 10.
                    CreateSqlSchemaScripts(smoServer, smoDatabase, backupContent, zipOutputStream, onLog, i => { onProgress?.Invoke(Convert.ToInt32(i / 10)); });
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Backing up table contents");
                    // Data progress i is reported as 10 + i * 0.9, continuing where the schema
                    // phase stopped: 50 reports 55 and 100 reports 100.
                    BackupData(backupSettings, smoDatabase, backupContent, zipOutputStream, onLog, i => { onProgress?.Invoke(10 + Convert.ToInt32(i * 0.9)); });
                    // The manifest is serialized only after both phases, because they fill
                    // ImportPossibleInVersion, SchemaCreationErrors, Tables and ExcludedTables on
                    // backupContent.
                    SerializeHelperReturnParameter serializeHelperReturnParameter = new Serializer().SerializeObjectToXml(backupContent, out var serializedObject);
                    if (!serializeHelperReturnParameter.Successful)
                        return new OperationResult(false, "Backup content could not be serialized");

                    zipOutputStream.WriteStringToStream(ContentFilePath, serializeHelperReturnParameter.Successful ? serializedObject : null);

                    // OutputUsedZip64 is read after Close, once the archive has been finalized.
                    // The using block then disposes the already closed stream.
                    zipOutputStream.Close();
                    if (zipOutputStream.OutputUsedZip64)
                        LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Used 64Bit Zip for this backup, 32bit filesize was exceeded");
                }
                return new OperationResult();
            }
            catch (Exception ex)
            {
                // Exceptions from SMO, file IO, the zip library or the serializer are all turned
                // into a failed result here.
                return new OperationResult(ex);
            }
        }

        /// <summary>
        /// Scripts all tables once for every SqlServerVersion value, so the manifest can record
        /// which target versions the archive can be restored on. Each version whose scripting
        /// throws is recorded as a SchemaCreationError and as an UnsupportedServers text entry, and
        /// the loop moves on. The user schemas are scripted afterwards, once and without a target
        /// version.
        /// </summary>
        private static void CreateSqlSchemaScripts(Microsoft.SqlServer.Management.Smo.Server smoServer, Database database, IndependentSqlBackupContent backupContent, ZipOutputStream zipFileStream, Action<LogEntry> onLog, Action<int> onProgress)
        {
            Array availServerVersions = Enum.GetValues(typeof(SqlServerVersion));
            // This is an integer share per version, so 100 does not have to be reached. With 7
            // values it is 100 / 7 = 14, and the loop ends at 98.
            int onePercentage = 100 / availServerVersions.Length;
            int lastProgress = 0;

            foreach (SqlServerVersion availVersion in availServerVersions)
            {
                try
                {
                    // A new Scripter is created for each version, so every pass gets its own
                    // options and TargetServerVersion.
                    Scripter scripter = new Scripter(smoServer);
                    scripter.Options = new ScriptingOptions
                    {
                        ClusteredIndexes = true,
                        Default = true,
                        DriAll = true,
                        Indexes = true,
                        IncludeHeaders = true,
                        TargetServerVersion = availVersion,
                    };

                    // Copies the tables into an array because Scripter.Script takes
                    // SqlSmoObject[]. All tables go into one script together with their indexes,
                    // defaults and DRI constraints.
                    SqlSmoObject[] smoObjectArray = new SqlSmoObject[database.Tables.Count];

                    for (int i = 0; i < database.Tables.Count; i++)
                    {
                        smoObjectArray[i] = database.Tables[i];
                    }

                    StringCollection sc = scripter.Script(smoObjectArray);
                    StringBuilder completeScript = new StringBuilder();
                    foreach (string item in sc)
                    {
                        completeScript.Append(item);
                        completeScript.Append(Environment.NewLine);
                    }

                    string scriptContentString = completeScript.ToString();
                    // A blank script is skipped without being marked importable or failed, so that
                    // version appears in neither manifest list.
                    if (string.IsNullOrWhiteSpace(scriptContentString))
                        continue;
                    // Scripts are stored as UTF-16 LE without a BOM. CreateDatabase reads them
                    // back through DetectTextEncoding, whose zero-byte test recognises this
                    // layout.
                    byte[] scriptContent = Encoding.Unicode.GetBytes(scriptContentString);
                    // Restore looks up this entry as Schema/{version}.sql with a forward slash,
                    // the separator under which the zip library lists entry names.
                    zipFileStream.PutNextEntry($"Schema\\{availVersion}.sql");
                    zipFileStream.Write(scriptContent, 0, scriptContent.Length);
                    backupContent.ImportPossibleInVersion.Add((int)availVersion);
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Successfully created script for ServerVersion ({availVersion.ToVersionName()})");
                }
                catch (Exception ex)
                {
                    // Only the inner exception message is used as the reason. Without an inner
                    // exception the log line and the SchemaCreationError carry a null reason,
                    // while the text entry still holds ex.Message.
                    string errorFile = ex.InnerException?.Message;
                    zipFileStream.WriteStringToStream($"UnsupportedServers\\{availVersion}.txt", $"{ex.Message}\n\n{errorFile}");
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Error, $"Script could not be created for {availVersion.ToVersionName()}. ({errorFile})");
                    backupContent.SchemaCreationErrors.Add(new SchemaCreationError((int)availVersion, errorFile));
                }

                // Progress is clamped to 100 in case the summed shares ever overshoot.
                lastProgress += onePercentage;
                if (onProgress != null)
                    onProgress(lastProgress < 100 ? lastProgress : 100);
            }

            // Scripts each user schema into DatabaseSchema\{schema}.sql. CreateDatabase runs these
            // before the table script, so tables in user schemas have their schema in place. The
            // entry name comes from the schema's ToString; CreateDatabase strips brackets from it
            // to compare against existing schemas.
            foreach (Schema schema in database.Schemas)
            {
                if (schema.IsSystemObject)
                    continue;

                StringCollection sc = schema.Script();
                StringBuilder completeScript = new StringBuilder();
                foreach (string item in sc)
                {
                    completeScript.Append(item);
                    completeScript.Append(Environment.NewLine);
                }

                string scriptContentString = completeScript.ToString();
                if (!string.IsNullOrWhiteSpace(scriptContentString))
                {
                    byte[] scriptContent = Encoding.Unicode.GetBytes(scriptContentString);
                    zipFileStream.PutNextEntry($"DatabaseSchema\\{schema}.sql");
                    zipFileStream.Write(scriptContent, 0, scriptContent.Length);
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Dumps each table's rows into Data\ entries as DataTables serialized by
        /// DatasetSerializer, and adds an ExportTable with its backup files to the manifest. Tables
        /// under 100 MB are read with one SELECT. Larger ones are paged with OFFSET/FETCH over a
        /// fixed ORDER BY into numbered parts, which keeps each DataTable to about 100 MB of data.
        /// </summary>
        private static void BackupData(IndependentSqlBackupSettings backupSettings, Database database, IndependentSqlBackupContent backupContent, ZipOutputStream zipFileStream, Action<LogEntry> onLog, Action<int> onProgress)
        {
            double lastProgress = 0;
            // A zero count would give infinity, but StartIndependentDatabaseBackup returns before
            // reaching this point when there are no tables.
            double onePercentage = 100d / database.Tables.Count;
            SqlConnection sqlConnection = backupSettings.SqlConnection;
            foreach (Table databaseTable in database.Tables)
            {
                GC.Collect();
                string exportTableName = databaseTable.ToString();
                // DataSpaceUsed is in KB. Dividing by 1024 gives MB and multiplying by 1024 below
                // gives bytes, so 204800 KB is 200 MB or 209715200 bytes.
                double exportTableSizeInMegaByte = databaseTable.DataSpaceUsed / 1024d;
                ExportTable exportTable = new ExportTable
                {
                    TableName = exportTableName,
                    Size = Convert.ToInt64(databaseTable.DataSpaceUsed * 1024d),
                    Records = databaseTable.RowCount,
                };

                // An excluded table skips both the data export and the progress increment, so the
                // final progress stays below 100 when any table is excluded.
                if (!string.IsNullOrWhiteSpace(backupSettings.ExcludeTablesString) && CheckForTableExclude(backupSettings, databaseTable))
                {
                    backupContent.TableExcludeSettings.ExcludedTables.Add(exportTable);
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Progress, $"Skipping backup for table {databaseTable} due to exclude settings");
                    continue;
                }

                if (exportTableSizeInMegaByte < 100)
                {
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Progress, $"Backing up data from {exportTableName}");
                    using (DbDataAdapter dataAdapter = new SqlDataAdapter("SELECT * FROM " + exportTableName, sqlConnection))
                    {
                        DataTable dts = new DataTable(exportTableName);

                        // The command timeout reuses the connection's ConnectionTimeout value, in
                        // seconds.
                        dataAdapter.SelectCommand.CommandTimeout = sqlConnection.ConnectionTimeout;
                        dataAdapter.Fill(dts);
                        // An empty table gets no data entry and an empty BackupFiles list, so
                        // RestoreData copies nothing for it.
                        if (dts.Rows.Count > 0)
                        {
                            byte[] serializedObject = DatasetSerializer.SerializeToBinaryByteArray(dts);
                            string backupFile = $@"Data\{exportTableName}.bak";
                            zipFileStream.PutNextEntry(backupFile);
                            zipFileStream.Write(serializedObject, 0, serializedObject.Length);

                            exportTable.BackupFiles.Add(new BackupFile
                            {
                                Filename = backupFile
                            });
                        }
                    }
                }
                else
                {
                    // Counts 100 MB blocks, rounding halves away from zero: 250 MB gives 2.5,
                    // which becomes 3, and 120 MB gives 1.2, which becomes 1. This branch only
                    // runs from 100 MB up, so there is at least one block.
                    double blocks = Math.Round(exportTableSizeInMegaByte / 100, MidpointRounding.AwayFromZero);

                    long records = databaseTable.RowCount;

                    // Spreads the row count over the blocks: 1,000,000 rows in 3 blocks gives
                    // 333,333.33, rounded to 333,333 rows per batch.
                    int rowsToSelect = Convert.ToInt32(Math.Round(records / blocks, MidpointRounding.ToEven));

                    // OFFSET/FETCH requires an ORDER BY. A fixed ordering, by the key where one
                    // exists, gives each batch its own slice of rows.
                    string orderColumn = GetOrderByColumns(databaseTable);
                    int rowsSelected = 0;
                    int i;
                    bool rowsToSelectAvailable;
                    // The loop ends only when a batch comes back empty. With 1,000,000 rows at
                    // 333,333 per batch, parts 0 to 2 read 999,999 rows, part 3 reads 1 row, and
                    // part 4 is empty and stops the loop.
                    for (i = 0, rowsToSelectAvailable = true; rowsToSelectAvailable; i++)
                    {
                        LogEntryHelpers.Log(onLog, LogEntry.LogType.Progress, $"Backing up data from {exportTableName} in batch. ({rowsSelected} / {records})");
                        using (DbDataAdapter dataAdapter = new SqlDataAdapter("SELECT * FROM " + exportTableName + " ORDER BY " + orderColumn + " "
                                                                    + $"OFFSET {rowsSelected} " +
                                                                    $"ROWS FETCH NEXT {rowsToSelect} " +
                                                                    $"ROWS ONLY", sqlConnection))
                        {
                            dataAdapter.SelectCommand.CommandTimeout = sqlConnection.ConnectionTimeout;
                            DataTable dts = new DataTable(exportTableName);
                            dataAdapter.Fill(dts);
                            if (dts.Rows.Count > 0)
                            {
                                byte[] serializedObject = DatasetSerializer.SerializeToBinaryByteArray(dts);
                                // Parts are named Data\{table}_{i}.bak, and each BackupFile keeps
                                // its own row count for the restore log.
                                string backupFile = $@"Data\{exportTableName}_{i}.bak";
                                zipFileStream.PutNextEntry(backupFile);
                                zipFileStream.Write(serializedObject, 0, serializedObject.Length);

                                exportTable.BackupFiles.Add(new BackupFile
                                {
                                    Filename = backupFile,
                                    RecordsCount = dts.Rows.Count
                                });

                                // The offset advances by the requested batch size rather than by
                                // the rows read. The two only differ on the last, partial page,
                                // after which the next query returns nothing.
                                rowsSelected += rowsToSelect;
                                serializedObject = null;
                                dts = null;

                                GC.Collect();
                            }
                            else
                            {
                                rowsToSelectAvailable = false;
                            }
                        }
                    }
                }

                // Only tables that were not excluded reach Tables, the list that RestoreData
                // walks.
                backupContent.Tables.Add(exportTable);

                lastProgress += onePercentage;

                if (onProgress != null)
                    onProgress(Convert.ToInt32(lastProgress < 100 ? lastProgress : 100));
            }
        }

        /// <summary>
        /// Builds the bracket-quoted ORDER BY list for paging. It uses the primary key columns when
        /// a primary key index exists; otherwise it uses every column whose type is not in
        /// notSortable. A closing bracket in a name is doubled, so a]b becomes [a]]b].
        /// </summary>
        private static string GetOrderByColumns(Table databaseTable)
        {
            Microsoft.SqlServer.Management.Smo.Index keyIndex = databaseTable.Indexes.Cast<Microsoft.SqlServer.Management.Smo.Index>()
                .FirstOrDefault(x => x.IndexKeyType == IndexKeyType.DriPrimaryKey);
            SqlDataType[] notSortable = { SqlDataType.Text, SqlDataType.NText, SqlDataType.Image, SqlDataType.Xml, SqlDataType.Geography, SqlDataType.Geometry, SqlDataType.UserDefinedType };
            List<string> columnNames = keyIndex != null
                ? keyIndex.IndexedColumns.Cast<IndexedColumn>().Select(x => x.Name).ToList()
                : databaseTable.Columns.Cast<Column>().Where(x => !notSortable.Contains(x.DataType.SqlDataType)).Select(x => x.Name).ToList();
            // Reached when every column has a type in notSortable, or when the key index lists no
            // columns. The first column is then used on its own.
            if (columnNames.Count == 0)
                columnNames.Add(databaseTable.Columns[0].Name);
            return string.Join(", ", columnNames.Select(n => "[" + n.Replace("]", "]]") + "]"));
        }

        /// <summary>
        /// Compares the lower-cased table name, without its schema, to the lower-cased exclude
        /// string using the configured match type, so matching ignores case. A Regex pattern is
        /// lowered too, so ^LOG_ becomes ^log_. A null table, a blank exclude string or a type not
        /// handled by the switch yields false.
        /// </summary>
        private static bool CheckForTableExclude(IndependentSqlBackupSettings backupSettings, Table databaseTable)
        {
            if (databaseTable == null)
            {
                return false;
            }

            string tableName = databaseTable.Name.ToLowerInvariant();
            string excString = backupSettings.ExcludeTablesString?.ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(excString))
            {
                return false;
            }

            switch (backupSettings.ExcludeTablesStringType)
            {
                case ExcludeStringType.Exact:
                    return tableName == excString;

                case ExcludeStringType.Contains:
                    return tableName.Contains(excString);

                case ExcludeStringType.StartsWith:
                    return tableName.StartsWith(excString);

                case ExcludeStringType.EndsWith:
                    return tableName.EndsWith(excString);

                case ExcludeStringType.Regex:
                    return Regex.IsMatch(tableName, excString);
            }

            return false;
        }

        /// <summary>
        /// Resolves the target name, validates the archive and manifest, drops an existing database
        /// only if allowed, then creates the database and loads its data. Only the checks below
        /// return failed results; exceptions from SMO, the zip library or the steps propagate to
        /// the caller.
        /// </summary>
        public static OperationResult Restore(IndependentSqlRestoreSettings restoreSettings, Action<LogEntry> onLog = null, Action<int> onProgress = null)
        {
            if (restoreSettings == null)
            {
                return new OperationResult(false, "Settings not specified");
            }

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Connecting to server and database");
            // SMO gets its own SqlConnection built from the connection string rather than the
            // settings' instance.
            Microsoft.SqlServer.Management.Smo.Server smoServer = new Microsoft.SqlServer.Management.Smo.Server(new ServerConnection(new SqlConnection(restoreSettings.SqlConnection.ConnectionString)) { StatementTimeout = 43200 });
            string importFilePath = restoreSettings.BackupFilePath;

            IndependentSqlBackupContent backupContent = null;

            // On a Linux host the subfolder layout is turned off, so the files go to the server's
            // default data path instead of a folder built by GetDatabasePath. The caller's
            // settings object is changed as well.
            if (smoServer.HostPlatform == "Linux")
            {
                restoreSettings.WithoutSubfolder = true;
                if (onLog != null)
                {
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Error, $"Restoring on Linux system, using WithoutSubfolder method");
                }
            }

            bool overwriteExisting = false;
            if (smoServer.Databases.Contains(restoreSettings.DatabaseName))
            {
                if (restoreSettings.OverwriteExisting)
                {
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Progress, $"Database already exist on Server and will be overwritten");
                    overwriteExisting = true;
                }
                else
                {
                    // With overwriting off, an existing name gets a suffix of the current local
                    // time in yyyyMMdd_HHmmss form. DatabaseName is changed on the settings
                    // object, and every later step uses the new name.
                    restoreSettings.DatabaseName = $"{restoreSettings.DatabaseName}_{DateTime.Now:yyyyMMdd_HHmmss}";
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Progress, $"Database already exist, but overwriting ist disabled. Database will be restored under ne unique name ({restoreSettings.DatabaseName})");
                }
            }

            using (ZipFile zipFile = new ZipFile(importFilePath))
            {
                ZipEntry backupContentEntry = zipFile.Entries.FirstOrDefault(x => x.FileName == ContentFilePath);
                if (backupContentEntry == null)
                {
                    return new OperationResult(false, $"No content file found, invalid backup!");
                }

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    backupContentEntry.Extract(memoryStream);
                    // Deserializes the manifest from the extracted bytes. A failure stops the
                    // restore before anything on the server is touched.
                    backupContent = new Deserializer().OpenFromXmlByteArray<IndependentSqlBackupContent>(memoryStream.GetBuffer(), out var response);
                    if (!response.Successful)
                        return new OperationResult(false, "Backup file content could not be deserialized");
                }

                // Maps the local server version to SqlServerVersion. A recorded scripting failure
                // for it stops the restore before any database is dropped or created. A version
                // with neither an error nor a script is caught later in CreateDatabase.
                SqlServerVersion? localMachineSqlServerVersion = smoServer.Version.ToSqlServerVersion();
                SchemaCreationError schemaError = backupContent.SchemaCreationErrors.FirstOrDefault(x => x.ServerVersion == (int?)localMachineSqlServerVersion);
                if (schemaError != null)
                    return new OperationResult(false, $"This export could not be importet on {localMachineSqlServerVersion.ToVersionName()} due to database limitations: {schemaError.Reason}");

                if (overwriteExisting)
                {
                    // The existing database is dropped only after the archive, the manifest and
                    // the version check have passed.
                    OperationResult deleteResult = SqlHelper.DeleteDatabaseIfExist(restoreSettings.SqlConnection, restoreSettings.DatabaseName);
                    if (!deleteResult.Successful)
                        return deleteResult;
                }

                // Tables must exist before RestoreData bulk-copies into them, so creation and
                // scripts run first.
                OperationResult createResult = CreateDatabase(smoServer, restoreSettings, zipFile, backupContent, onLog);
                if (!createResult.Successful)
                    return createResult;

                OperationResult restoreResult = RestoreData(restoreSettings, zipFile, backupContent, onLog, onProgress);
                if (!restoreResult.Successful)
                    return restoreResult;
            }

            return new OperationResult();
        }

        /// <summary>
        /// Creates the empty database with explicit .mdf and .ldf paths. It then runs each
        /// DatabaseSchema entry whose schema does not exist yet, and finally runs the
        /// Schema/{version}.sql table script for the local server version under a USE statement.
        /// </summary>
        static OperationResult CreateDatabase(Microsoft.SqlServer.Management.Smo.Server smoServer, IndependentSqlRestoreSettings settings, ZipFile zipFile, IndependentSqlBackupContent backupContent, Action<LogEntry> onLog)
        {
            string datebaseName = settings.DatabaseName;

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Creating Database {datebaseName}");

            // WithoutSubfolder uses the server's DefaultFile, or MasterDBPath when that is empty;
            // otherwise GetDatabasePath picks the folder. AddSlash lets the file names be appended
            // directly.
            string databaseFilePath = (settings.WithoutSubfolder ? (string.IsNullOrEmpty(smoServer.DefaultFile) ? smoServer.MasterDBPath : smoServer.DefaultFile) : GetDatabasePath(settings)).AddSlash();
            // The name is escaped twice: ] is doubled for the bracketed identifier and ' is
            // doubled for the N'' literals. O'Brien]x appears as [O'Brien]]x] and as
            // N'O''Brien]x'.
            string quotedDatabaseName = datebaseName.Replace("]", "]]");
            string literalDatabaseName = datebaseName.Replace("'", "''");
            string literalFilePath = databaseFilePath?.Replace("'", "''");
            // The data file grows by 1024 KB with no size cap, and the log grows by 10% up to 2048
            // GB. Both files are named after the database and placed in databaseFilePath.
            string createDatabaseSql =
                $"USE [master]\r\n\r\n\r\nCREATE DATABASE [{quotedDatabaseName}]\r\n CONTAINMENT = NONE\r\n ON  PRIMARY \r\n( NAME = N'{literalDatabaseName}', FILENAME = N'{literalFilePath}{literalDatabaseName}.mdf' , MAXSIZE = UNLIMITED, FILEGROWTH = 1024KB )\r\n LOG ON \r\n( NAME = N'{literalDatabaseName}_log', FILENAME = N'{literalFilePath}{literalDatabaseName}.ldf' , MAXSIZE = 2048GB , FILEGROWTH = 10%)";

            // Only the subfolder layout needs its folder created first. CreateFolder receives the
            // connection along with the path.
            if (!settings.WithoutSubfolder)
            {
                OperationResult directoryResult = SqlHelper.CreateFolder(settings.SqlConnection, databaseFilePath);
                if (!directoryResult.Successful)
                    return directoryResult;
            }

            OperationResult dbResult = SqlHelper.ExecuteSqlQuery(settings.SqlConnection, createDatabaseSql);

            if (!dbResult.Successful)
            {
                return dbResult;
            }

            // Schema entries are found by their prefix. Comparing the bracket-free file name with
            // existing schemas skips any that already exist, such as dbo, which every new database
            // has.
            List<ZipEntry> schemaZipEntries = zipFile.Entries.Where(x => x.FileName.StartsWith("DatabaseSchema")).ToList();
            if (schemaZipEntries != null && schemaZipEntries.Any())
            {
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Creating Schemas");
                foreach (ZipEntry zipEntry in schemaZipEntries)
                {
                    using (MemoryStream extractStream = new MemoryStream())
                    {
                        zipEntry.Extract(extractStream);
                        byte[] scriptContentZipEntry = extractStream.ToArray();
                        // The new database is looked up through smoServer for each entry.
                        Database  smoDatabase = smoServer.Databases[settings.DatabaseName];
                        if (smoDatabase.Schemas.Contains(Path.GetFileNameWithoutExtension(zipEntry.FileName.Replace("[", string.Empty).Replace("]", string.Empty))))
                            continue;

                        // Schema entries are decoded directly as UTF-16 LE, matching how
                        // CreateSqlSchemaScripts wrote them, whereas the table script goes through
                        // DetectTextEncoding.
                        string script = System.Text.Encoding.Unicode.GetString(scriptContentZipEntry);
                        smoDatabase.ExecuteNonQuery(script);
                    }
                }
            }

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Creating Tables");
            SqlServerVersion? sqlServerVersion = smoServer.Version.ToSqlServerVersion();
            // The version text is the enum member name used when the entry was written. A null
            // version gives Schema/.sql, which matches nothing and returns the error below.
            string schemaFileName = $"Schema/{sqlServerVersion}.sql";
            ZipEntry schemaFile = zipFile.Entries.FirstOrDefault(x => x.FileName == schemaFileName);
            if (schemaFile == null)
                return new OperationResult(false, $"No table script found for {sqlServerVersion.ToVersionName()}");
            // The USE prefix makes the tables land in the new database whichever database the
            // connection starts in.
            string useDbSql = $"USE [{quotedDatabaseName}]\n";
            using (MemoryStream extractStream = new MemoryStream())
            {
                schemaFile.Extract(extractStream);
                // Only the decoded text is used; the returned encoding is discarded.
                DetectTextEncoding(extractStream.ToArray(), out var scriptContentString);
                useDbSql += scriptContentString;
            }

            OperationResult schemaResult = SqlHelper.ExecuteSqlQuery(settings.SqlConnection, useDbSql);
            if (!schemaResult.Successful)
            {
                return schemaResult;
            }

            return new OperationResult();
        }

        /// <summary>
        /// Guesses the encoding of a byte array in stages and returns the decoded text through
        /// text. A BOM wins first, and is left out of the decoded text. Otherwise up to taster
        /// bytes (default 1000, where 0 means all) are checked for valid UTF-8 multi-byte
        /// sequences. Next comes the share of zero bytes at even or odd positions, where over 10%
        /// means UTF-16 BE or LE. Then a charset= or encoding= declaration is looked for, and the
        /// last resort is the default encoding.
        /// </summary>
        private static Encoding DetectTextEncoding(byte[] bytes, out String text, int taster = 1000)
        {
            if (bytes.Length >= 4 && bytes[0] == 0x00 && bytes[1] == 0x00 && bytes[2] == 0xfe && bytes[3] == 0xff)
            { text = Encoding.GetEncoding("utf-32BE").GetString(bytes, 4, bytes.Length - 4); return Encoding.GetEncoding("utf-32BE"); }    // UTF-32BE with BOM
            else if (bytes.Length >= 4 && bytes[0] == 0xff && bytes[1] == 0xfe && bytes[2] == 0x00 && bytes[3] == 0x00)
            { text = Encoding.UTF32.GetString(bytes, 4, bytes.Length - 4); return Encoding.UTF32; }    // UTF-32LE with BOM
            else if (bytes.Length >= 2 && bytes[0] == 0xfe && bytes[1] == 0xff)
            { text = Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2); return Encoding.BigEndianUnicode; }    // UTF-16BE with BOM
            else if (bytes.Length >= 2 && bytes[0] == 0xff && bytes[1] == 0xfe)
            { text = Encoding.Unicode.GetString(bytes, 2, bytes.Length - 2); return Encoding.Unicode; }    // UTF-16LE with BOM
            else if (bytes.Length >= 3 && bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf)
            { text = Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3); return Encoding.UTF8; }    // UTF-8 with BOM
            else if (bytes.Length >= 3 && bytes[0] == 0x2b && bytes[1] == 0x2f && bytes[2] == 0x76)
            { text = Encoding.UTF7.GetString(bytes, 3, bytes.Length - 3); return Encoding.UTF7; }    // UTF-7 with BOM

            // A taster above the array length is clamped, so a 600-byte input with the default
            // checks 600 bytes.
            if (taster == 0 || taster > bytes.Length)
                taster = bytes.Length;

            int i = 0;
            bool utf8 = false;
            // The scan stops four bytes short of taster, so reads up to i+3 stay in range. utf8
            // only becomes true after a valid multi-byte sequence, so pure ASCII falls through to
            // the later tests; any invalid byte ends the scan with false.
            while (i < taster - 4)
                if (bytes[i] <= 0x7F) i += 1;	// 00..7F
                else if (bytes[i] >= 0xC2 && bytes[i] <= 0xDF && bytes[i + 1] >= 0x80 && bytes[i + 1] < 0xC0)
                { i += 2; utf8 = true; }
                else if (bytes[i] >= 0xE0 && bytes[i] <= 0xF0 && bytes[i + 1] >= 0x80 && bytes[i + 1] < 0xC0 && bytes[i + 2] >= 0x80 && bytes[i + 2] < 0xC0)
                { i += 3; utf8 = true; }
                else if (bytes[i] >= 0xF0 && bytes[i] <= 0xF4 && bytes[i + 1] >= 0x80 && bytes[i + 1] < 0xC0 && bytes[i + 2] >= 0x80 && bytes[i + 2] < 0xC0 && bytes[i + 3] >= 0x80 && bytes[i + 3] < 0xC0)
                { i += 4; utf8 = true; }
                else { utf8 = false; break; }
            if (utf8 == true) { text = Encoding.UTF8.GetString(bytes); return Encoding.UTF8; }
            double threshold = 0.1;
            int count = 0;
            // Counts zeros at even positions against the full taster length. UTF-16 BE ASCII text
            // has its zero high byte at each even index, giving about 500 of 1000, or 0.5, which
            // is above 0.1.
            for (int n = 0; n < taster; n += 2)
                if (bytes[n] == 0) count++;
            if (((double)count) / taster > threshold) { text = Encoding.BigEndianUnicode.GetString(bytes); return Encoding.BigEndianUnicode; }
            count = 0;
            // Zeros at odd positions mean UTF-16 LE, the layout CreateSqlSchemaScripts writes.
            // CREATE becomes 43 00 52 00 and so on, so about half of the checked bytes are zero.
            for (int n = 1; n < taster; n += 2)
                if (bytes[n] == 0) count++;
            if (((double)count) / taster > threshold) { text = Encoding.Unicode.GetString(bytes); return Encoding.Unicode; }

            //****************************************************  
            //*   Encoding Name in HTML / RTF-Headers            * 
            //****************************************************  

            for (int n = 0; n < taster - 9; n++)
            {
                // Matches the keyword in any letter case, as in an XML declaration or HTML meta
                // tag.
                if (((bytes[n + 0] == 'c' || bytes[n + 0] == 'C') &&
                        (bytes[n + 1] == 'h' || bytes[n + 1] == 'H') &&
                        (bytes[n + 2] == 'a' || bytes[n + 2] == 'A') &&
                        (bytes[n + 3] == 'r' || bytes[n + 3] == 'R') &&
                        (bytes[n + 4] == 's' || bytes[n + 4] == 'S') &&
                        (bytes[n + 5] == 'e' || bytes[n + 5] == 'E') &&
                        (bytes[n + 6] == 't' || bytes[n + 6] == 'T') &&
                        (bytes[n + 7] == '=')) ||
                    ((bytes[n + 0] == 'e' || bytes[n + 0] == 'E') &&
                        (bytes[n + 1] == 'n' || bytes[n + 1] == 'N') &&
                        (bytes[n + 2] == 'c' || bytes[n + 2] == 'C') &&
                        (bytes[n + 3] == 'o' || bytes[n + 3] == 'O') &&
                        (bytes[n + 4] == 'd' || bytes[n + 4] == 'D') &&
                        (bytes[n + 5] == 'i' || bytes[n + 5] == 'I') &&
                        (bytes[n + 6] == 'n' || bytes[n + 6] == 'N') &&
                        (bytes[n + 7] == 'g' || bytes[n + 7] == 'G') &&
                        (bytes[n + 8] == '='))
                   )
                {
                    // Skips the keyword and the = sign (8 or 9 bytes) and an optional quote, then
                    // collects letters, digits, - and _ as the name; encoding="utf-8" yields
                    // utf-8.
                    if (bytes[n + 0] == 'c' || bytes[n + 0] == 'C') n += 8; else n += 9;
                    if (bytes[n] == '"' || bytes[n] == '\'') n++;
                    int oldn = n;
                    while (n < taster && (bytes[n] == '_' || bytes[n] == '-' || (bytes[n] >= '0' && bytes[n] <= '9') || (bytes[n] >= 'a' && bytes[n] <= 'z') || (bytes[n] >= 'A' && bytes[n] <= 'Z')))
                    { n++; }
                    byte[] nb = new byte[n - oldn];
                    Array.Copy(bytes, oldn, nb, 0, n - oldn);
                    try
                    {
                        string internalEnc = Encoding.ASCII.GetString(nb);
                        // The whole array is decoded with the named encoding, including the header
                        // that declared it.
                        text = Encoding.GetEncoding(internalEnc).GetString(bytes);
                        return Encoding.GetEncoding(internalEnc);
                    }
                    catch { break; }    // If the encoding is unknown, we will fall back on the default codepage (ANSI) 
                }
            }

            // What Encoding.Default means depends on the runtime: UTF-8 on .NET Core and later,
            // the system ANSI code page on .NET Framework.
            text = Encoding.Default.GetString(bytes);
            return Encoding.Default;
        }

        /// <summary>
        /// Picks the folder for the database files. An explicit location wins. Otherwise a drive
        /// setting gives {drive}\Datenbanken\{name}, and failing that the server's databases path
        /// plus the name. Only the last result has a trailing backslash; CreateDatabase adds it to
        /// the others with AddSlash.
        /// </summary>
        private static string GetDatabasePath(IndependentSqlRestoreSettings settings)
        {
            if (!string.IsNullOrWhiteSpace(settings.PathToDifferentDatabaseLocation))
            {
                return settings.PathToDifferentDatabaseLocation;
            }
            else
            {
                return !string.IsNullOrWhiteSpace(settings.PathToDifferentDatabaseDrive) ? $@"{settings.PathToDifferentDatabaseDrive.AddSlash()}Datenbanken\{settings.DatabaseName}" : $@"{SqlHelper.GetServerDatabasesPath(settings.SqlConnection).AddSlash()}{settings.DatabaseName}\";
            }
        }

        /// <summary>
        /// Bulk-copies every backup file of every manifest table over one open connection. Foreign
        /// keys stay disabled for the whole run, so tables load in manifest order whatever their
        /// references. KeepIdentity keeps the original identity values instead of generating new
        /// ones.
        /// </summary>
        static OperationResult RestoreData(IndependentSqlRestoreSettings settings, ZipFile zipFile, IndependentSqlBackupContent backupContent, Action<LogEntry> onLog, Action<int> onProgress)
        {
            double lastProgress = 0;
            // With no tables this is infinity, but the loop then never runs, so no progress is
            // reported.
            double onePercentage = 100d / backupContent.Tables.Count;
            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, $"Restoring data");
            using (SqlConnection sqlConnection = new SqlConnection(settings.SqlConnection.ConnectionString))
            {
                sqlConnection.Open();

                OperationResult disForeignKeyResult = SqlHelper.DisableForeignKeys(sqlConnection, settings.DatabaseName);
                if (!disForeignKeyResult.Successful)
                {
                    return disForeignKeyResult;
                }

                foreach (ExportTable exportTable in backupContent.Tables)
                {
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Progress, $"Restoring table {exportTable.TableName} ({exportTable.Records} records, {Math.Round(exportTable.Size / 1024d / 1024d, 2)}MB)");

                    foreach (BackupFile backupFile in exportTable.BackupFiles)
                    {
                        using (MemoryStream extractStream = new MemoryStream())
                        {
                            // Part numbers are logged only for split tables, for example Part 2 /
                            // 4.
                            if (exportTable.BackupFiles.Count > 1)
                                LogEntryHelpers.Log(onLog, LogEntry.LogType.Progress, $"Part {exportTable.BackupFiles.IndexOf(backupFile) + 1} / {exportTable.BackupFiles.Count} ({backupFile.RecordsCount} records)");
                            // The stored name's backslashes become forward slashes to match the
                            // zip entry names. A missing entry is logged and skipped rather than
                            // treated as a failure.
                            ZipEntry bckFile = zipFile.FirstOrDefault(x => x.FileName == backupFile.Filename.Replace("\\", "/"));
                            if (bckFile == null)
                            {
                                LogEntryHelpers.Log(onLog, LogEntry.LogType.Error, $"Table {backupFile.Filename} content was nor found");
                                continue;
                            }
                            bckFile.Extract(extractStream);
                            try
                            {
                                DataTable dt = DatasetSerializer.DeserializeToDataTable(extractStream.GetBuffer());
                                using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(sqlConnection, SqlBulkCopyOptions.KeepIdentity, null))
                                {
                                    // Reuses the connection's ConnectionTimeout value, in seconds,
                                    // as the bulk copy timeout.
                                    sqlBulkCopy.BulkCopyTimeout = sqlConnection.ConnectionTimeout;
                                    // The destination is the table name recorded at backup time,
                                    // used unchanged.
                                    sqlBulkCopy.DestinationTableName = exportTable.TableName;
                                    sqlBulkCopy.WriteToServer(dt);
                                }
                            }
                            catch
                            {
                                // A failed part re-enables foreign keys before the exception is
                                // rethrown and leaves Restore.
                                SqlHelper.EnableForeignKeys(sqlConnection, settings.DatabaseName);
                                throw;
                            }
                        }
                    }

                    lastProgress += onePercentage;

                    if (onProgress != null)
                        onProgress(Convert.ToInt32(lastProgress < 100 ? lastProgress : 100));
                }

                // Foreign keys are re-enabled once all tables are loaded. A failure here is
                // returned even though every row was already copied.
                OperationResult reEnableForeignKeysResult = SqlHelper.EnableForeignKeys(sqlConnection, settings.DatabaseName);
                if (!reEnableForeignKeysResult.Successful)
                {
                    return reEnableForeignKeysResult;
                }

                sqlConnection.Close();

                return new OperationResult();
            }
        }
    }
}
