/*
 * Copies a SQL Server database into a single zip archive and rebuilds a database from such an
 * archive. Backup connects through SMO and writes CREATE TABLE scripts for every SqlServerVersion
 * above Version110, then CREATE SCHEMA scripts for user schemas, then each table's rows serialized
 * by DataTableSerializer, in one piece or in ordered pages. It ends with a Content.xml manifest
 * that lists the tables, their data entries, the exclude rule and the versions whose script
 * failed. Restore reads that manifest first, refuses server versions with a recorded script error,
 * creates the database, schemas and tables, and bulk-loads the rows with foreign keys disabled.
 * Progress callbacks take 0–100 and log callbacks receive LogEntry values.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DataTransfer.DTO.Common.CustomExceptions;
using ZENSANIA.SerializeHelper;
using ZENSANIA.SerializeHelper.Serializers;
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;
using ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Model;
using ZENSANIA.SqlServerAndDatabaseHelper.Model.Enums;
using Ionic.Zip;
using Ionic.Zlib;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper
{
    /// <summary>
    /// All state passes through parameters and the returned OperationResult; the only shared value
    /// is the manifest entry name, so the public methods can be called independently.
    /// </summary>
    [Obsolete("Was replaced with new instance based Backupper")]
    public static class IndependentDatabaseBackupHelper
    {
        /// <summary>
        /// Zip entry name of the serialized IndependentSqlBackupContent manifest, at the archive
        /// root. Backup writes it as the last entry and Restore looks it up before anything else.
        /// </summary>
        const string ContentFilePath = "Content.xml";

        /// <summary>
        /// Creates a full databasebackup by the settings given
        /// </summary>
        /// <param name="backupSettings"></param>
        /// <param name="onLog"></param>
        /// <param name="onProgress"></param>
        /// <returns></returns>
        public static OperationResult StartIndependentDatabaseBackup(IndependentSqlBackupSettings backupSettings, Action<LogEntry>? onLog = null, Action<int>? onProgress = null)
        {
            // Any exception from the steps below, including the InvalidOperationException that
            // BackupData throws on a serialization error, is turned into a failed OperationResult
            // by the catch at the end.
            try
            {
                //Check all settings for backup
                if (backupSettings == null)
                    return new OperationResult(false, "Settings not specified");

                #region connection
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Information, $"Connecting to server and database {backupSettings.DatabaseName}");
                // StatementTimeout is in seconds, so a single SMO statement may run for up to
                // twelve hours.
                Server smoServer = new(new ServerConnection(backupSettings.SqlConnection)
                {
                    StatementTimeout = 43200
                });
                // The ?. checks below also cover the case where this lookup yields no database.
                Database database = smoServer.Databases[backupSettings.DatabaseName];
                #endregion

                #region prepare

                IndependentSqlBackupContent backupContent = new();
                string path = backupSettings.BackupFilePath;

                //Connection Checks
                if (database?.IsAccessible != true)
                    return new OperationResult(false, $"Database {backupSettings.DatabaseName} is not accessible by the current user.");
                // Zero tables counts as a failure. It also stops BackupData from dividing by a
                // table count of zero.
                if (!(database?.Tables?.Count > 0))
                    return new OperationResult(false, $"No Tables found in database {backupSettings.DatabaseName}. Please check access rights.");

                //Preparation Backup
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Information, "Checking and creating destination");
                // A bare file name gives an empty folder, so no directory is created and the
                // archive is written relative to the current directory.
                string? folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrWhiteSpace(folder) && !Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                //Create ZipFile
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Trace, $"Creating destination file ({path})");
                using ZipOutputStream? zmStream = new(path);
                // Zip64 is only switched on if an entry or the whole archive exceeds the 32-bit
                // limits. The value is reported after Close via OutputUsedZip64.
                zmStream.CompressionLevel = CompressionLevel.BestSpeed;
                zmStream.EnableZip64 = Zip64Option.AsNecessary;

                //Create Schema Scripts
                backupContent.TableExcludeSettings = new TableExcludeSettings() { ExcludeString = backupSettings.ExcludeTablesString, Type = backupSettings.ExcludeTablesStringType };

                #endregion

                #region Create Schema Scripts
                // Schema scripts are written before table data, so the first entries in the
                // archive are the Schema, UnsupportedServers and DatabaseSchema entries.
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Information, "Generating schema scripts");
                CreateSqlSchemaScripts(smoServer, database, backupContent, zmStream, onLog, (i) =>
                {
                    // The schema phase uses the first tenth of the overall progress range. Integer
                    // division maps 0–100 to 0–10, for example 50 becomes 5.
                    onProgress?.Invoke(Convert.ToInt32(i / 10));
                });

                #endregion

                #region Create Backup of table Content
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Information, "Backing up table contents");
                // Table data fills the remaining ninety percent. For example, 50 becomes 10 + 45 =
                // 55, and 100 becomes 100.
                BackupData(backupSettings, database, backupContent, zmStream, onLog, (i) =>
                {
                    onProgress?.Invoke(10 + Convert.ToInt32(i * 0.9));
                });
                #endregion

                #region finalize and get filesize
                // The manifest is serialized only after both phases, because they are what fill
                // ImportPossibleInVersion, SchemaCreationErrors, Tables and ExcludedTables.
                var content = new Serializer().SerializeObjectToXml(backupContent, out string xml);
                if (!content.Successful)
                    return new OperationResult(false, "Backup content could not be serialized");
                zmStream.WriteStringToStream(ContentFilePath, content.Successful ? xml : null);
                // Close writes the zip central directory. Only after that does OutputUsedZip64
                // report whether Zip64 records were needed.
                zmStream.Close();
                if (zmStream.OutputUsedZip64)
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Information, $"Used 64Bit Zip for this backup, 32bit filesize was exceeded");
                #endregion

                return new OperationResult();
            }
            catch (Exception ex)
            {
                return new OperationResult(ex, false);
            }
        }

        /// <summary>
        /// Creates a sql schema file for all possible versions
        /// Microsoft scripter limits the usable featureset on lower sql versions
        /// </summary>
        /// <param name="smoServer"></param>
        /// <param name="database"></param>
        /// <param name="backupContent"></param>
        /// <param name="zipFileStream"></param>
        /// <param name="onLog"></param>
        /// <param name="onProgress"></param>
        static void CreateSqlSchemaScripts(Server smoServer, Database database, IndependentSqlBackupContent backupContent, ZipOutputStream zipFileStream, Action<LogEntry>? onLog, Action<int>? onProgress)
        {
            // Every enum value above Version110 gets its own script, because the scripter leaves
            // out features that the target version lacks. Version110 itself and anything lower are
            // not scripted.
            List<SqlServerVersion> versions = Enum.GetValues(typeof(SqlServerVersion)).Cast<SqlServerVersion>().Where(x => x > SqlServerVersion.Version110).ToList();

            // Integer share of the 0–100 range per version. For example, with three versions each
            // step is 33 and the loop ends at 99, not 100.
            int i = 100 / versions.Count;
            int progress = 0;
            foreach (SqlServerVersion item in versions)
            {
                // A failure is caught per version, so one unsupported target does not stop the
                // scripts for the other versions.
                try
                {
                    //https://stackoverflow.com/questions/9920299/generate-sql-script-for-tables-and-views-programmatically
                    var scripter = new Scripter(smoServer)
                    {
                        Options =
                            {
                                ClusteredIndexes    = true,
                                Default             = true,
                                DriAll              = true,
                                Indexes             = true,
                                IncludeHeaders      = true,
                                TargetServerVersion = item
                            }
                        };

                    // Every table is handed to the scripter in a single call. The result is one
                    // combined script per version, with indexes, defaults and all declarative
                    // referential integrity (DRI) constraints as set in Options.
                    SqlSmoObject[] dbObjects = new SqlSmoObject[database.Tables.Count];
                    for (int k = 0; k < database.Tables.Count; k++)
                        dbObjects[k] = database.Tables[k];

                    StringCollection readOnlyList = scripter.Script(dbObjects);
                    StringBuilder sb = new();
                    foreach (string sScriptLine in readOnlyList)
                    {
                        sb.Append(sScriptLine);
                        sb.Append(Environment.NewLine);
                    }
                    // A script with only whitespace produces no entry and is not counted as
                    // importable. The continue also skips this version's progress step.
                    string sUnicodeScript = sb.ToString();
                    if (string.IsNullOrWhiteSpace(sUnicodeScript))
                        continue;

                    // Encoding.Unicode writes UTF-16LE without a byte order mark. On restore,
                    // DetectTextEncoding mostly recognises this through the zero bytes at odd
                    // positions.
                    byte[] bytes = Encoding.Unicode.GetBytes(sUnicodeScript);
                    zipFileStream.PutNextEntry($"Schema\\{item}.sql");
                    zipFileStream.Write(bytes, 0, bytes.Length);

                    // Versions added here are those for which a schema entry actually exists in
                    // the archive.
                    backupContent.ImportPossibleInVersion.Add((int)item);
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Trace, $"Successfully created script for ServerVersion ({item.ToVersionName()})");
                }
                catch (Exception ex)
                {
                    // The inner exception usually carries the server-side reason. Its message is
                    // stored both as a text entry and as a SchemaCreationError, which Restore
                    // compares with the target server version to refuse the import.
                    string? sqlError = ex.InnerException?.Message;
                    zipFileStream.WriteStringToStream($"UnsupportedServers\\{item}.txt", $"{ex.Message}\n\n{sqlError}");
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Warning, $"Script could not be created for {item.ToVersionName()}. ({sqlError})");
                    backupContent.SchemaCreationErrors.Add(new SchemaCreationError((int)item, sqlError));
                }
                progress += i;
                // Clamped so the callback never receives more than 100.
                onProgress?.Invoke(progress < 100 ? progress : 100);
            }
            // A second pass writes one CREATE SCHEMA script per user schema. These scripts do not
            // depend on the server version. The entry name uses the schema's ToString form, and
            // CreateDatabase strips the brackets from it before checking which schemas already
            // exist.
            foreach (Schema schema in database.Schemas)
            {
                if (!schema.IsSystemObject)
                {
                    StringCollection readOnlyList = schema.Script();
                    StringBuilder sb = new();
                    foreach (string sScriptLine in readOnlyList)
                    {
                        sb.Append(sScriptLine);
                        sb.Append(Environment.NewLine);
                    }
                    string sUnicodeScript = sb.ToString();
                    if (string.IsNullOrWhiteSpace(sUnicodeScript))
                        continue;

                    byte[] bytes = Encoding.Unicode.GetBytes(sUnicodeScript);
                    zipFileStream.PutNextEntry($"DatabaseSchema\\{schema}.sql");
                    zipFileStream.Write(bytes, 0, bytes.Length);
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Backups data from each smo table to its own bak file
        /// Field serialization was applied due to an issue with geography types on the old serializer
        /// all types have to be serializeable by the applied serializer
        /// </summary>
        /// <param name="backupSettings"></param>
        /// <param name="database"></param>
        /// <param name="backupContent"></param>
        /// <param name="zipFileStream"></param>
        /// <param name="onLog"></param>
        /// <param name="onProgress"></param>
        static void BackupData(IndependentSqlBackupSettings backupSettings, Database database, IndependentSqlBackupContent backupContent, ZipOutputStream zipFileStream, Action<LogEntry>? onLog, Action<int>? onProgress)
        {
            double progress = 0;
            // Each table gets an equal share of 0–100 whatever its size. For example, with 8
            // tables every table adds 12.5.
            double progressPerTable = 100d / database.Tables.Count;

            // Every adapter below runs on the connection from the settings. Fill opens and closes
            // it itself if it is closed.
            SqlConnection SqlConnection = backupSettings.SqlConnection;

            foreach (Table? table in database.Tables)
            {
                GC.Collect();
                string? tableName = table.ToString();
                // DataSpaceUsed is in kilobytes, so dbSize is in megabytes. Size below is the same
                // value converted to bytes.
                double dbSize = table.DataSpaceUsed / 1024d;
                ExportTable exportTable = new()
                {
                    TableName = tableName,
                    Size = Convert.ToInt64(table.DataSpaceUsed * 1024d),
                    Records = table.RowCount
                };


                //Check Exclude settings
                if (!string.IsNullOrWhiteSpace(backupSettings.ExcludeTablesString) && CheckForTableExclude(backupSettings, table))
                {
                    // Excluded tables appear only in ExcludedTables and never in Tables, so
                    // RestoreData has nothing to load for them.
                    backupContent.TableExcludeSettings.ExcludedTables.Add(exportTable);
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Trace, $"Skipping backup for table {table} due to exclude settings");
                    continue;
                }

                //Copy data to memory
                if (dbSize < 100)
                {
                    // Tables under 100 MB are read in one query and stored as a single entry named
                    // Data\<table>.bak.
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Trace, $"Backing up data from {tableName}");
                    // table.ToString() supplies the bracketed two-part name, for example
                    // [dbo].[Orders].
                    using (DbDataAdapter adapter = new SqlDataAdapter($"SELECT * FROM {tableName}", SqlConnection))
                    {
                        var table2 = new DataTable(tableName);
                        // The query timeout reuses the connection's timeout value, in seconds.
                        adapter.SelectCommand.CommandTimeout = SqlConnection.ConnectionTimeout;
                        adapter.Fill(table2);

                        // An empty table writes no entry and keeps an empty BackupFiles list, so
                        // restore creates it through the script but inserts nothing.
                        if (table2.Rows.Count > 0)
                        {
                            DataTableSerializer.SerializeToByteArray(table2).Deconstruct(out Error? error, out byte[]? bytes);
                            if (error != null)
                            {
                                LogEntryHelpers.Log(onLog, LogEntry.LogType.Error, $"Error while serializing data from {tableName}. ({error.ShortMessage})");
                                // A serialization error stops the whole backup. The exception is
                                // caught in StartIndependentDatabaseBackup and becomes a failed
                                // result.
                                throw new InvalidOperationException($"Error while serializing data from {tableName}. ({error.ShortMessage})");
                            }
                            else if (bytes != null)
                            {
                                var filename = $"Data\\{tableName}.bak";
                                zipFileStream.PutNextEntry(filename);
                                zipFileStream.Write(bytes, 0, bytes.Length);
                                exportTable.BackupFiles.Add(new BackupFile
                                {
                                    Filename = filename
                                });
                            }
                        }
                    }
                }
                //Copy data in batches when its gt 100 MB
                else
                {
                    // The number of batches is the size in 100 MB units, rounded half away from
                    // zero. For example, 350 MB gives 3.5, which rounds to 4.
                    double Batch_Size_Individual = Math.Round(dbSize / 100, MidpointRounding.AwayFromZero);
                    long rows = table.RowCount;
                    // Rows per batch is the row count divided by the batch count. For example,
                    // 1,000,000 rows / 4 = 250,000 per FETCH.
                    var Batch_Size = Convert.ToInt32(Math.Round(rows / Batch_Size_Individual, MidpointRounding.ToEven));
                    var Offset = 0;
                    var Counter = 0;
                    string orderBy = GetOrderByColumns(table);

                    bool CheckIfUnfinished = true;
                    // The loop runs until a page comes back empty. Pages are read by OFFSET, so a
                    // row count that differs from RowCount still gets read to the end.
                    while (CheckIfUnfinished == true)
                    {
                        LogEntryHelpers.Log(onLog, LogEntry.LogType.Trace, $"Backing up data from {tableName} in batch. ({Offset} / {rows})");
                        // OFFSET/FETCH needs an ORDER BY. Ordering on the primary key or a unique
                        // index, else on every sortable column, with ] escaped, keeps the pages
                        // from overlapping only as far as those columns order rows uniquely.
                        using (DbDataAdapter adapter = new SqlDataAdapter($"SELECT * FROM {tableName} ORDER BY {orderBy} OFFSET {Offset} ROWS FETCH NEXT {Batch_Size} ROWS ONLY", SqlConnection))
                        {
                            adapter.SelectCommand.CommandTimeout = SqlConnection.ConnectionTimeout;
                            DataTable table2 = new(tableName);
                            adapter.Fill(table2);

                            // An empty page is the only way this loop ends. No entry is written
                            // for it.
                            if (table2.Rows.Count <= 0)
                            {
                                CheckIfUnfinished = false; //ends backup
                                break;
                            }

                            DataTableSerializer.SerializeToByteArray(table2).Deconstruct(out Error? error, out byte[]? bytes);
                            if (error != null)
                            {
                                LogEntryHelpers.Log(onLog, LogEntry.LogType.Error, $"Error while serializing data from {tableName}. ({error.ShortMessage})");
                                throw new InvalidOperationException($"Error while serializing data from {tableName}. ({error.ShortMessage})");
                            }
                            else if (bytes != null)
                            {
                                // Pages are numbered from 0, for example Data\[dbo].[Orders]_0.bak
                                // and then _1. Each page records its own row count in the
                                // manifest.
                                var filename = $"Data\\{tableName}_{Counter}.bak";
                                zipFileStream.PutNextEntry(filename);
                                zipFileStream.Write(bytes, 0, bytes.Length);
                                exportTable.BackupFiles.Add(new BackupFile
                                {
                                    Filename = filename,
                                    RecordsCount = table2.Rows.Count
                                });
                                Offset = Offset + Batch_Size;

                                // The page's bytes and table are released before the forced
                                // collection, to keep memory down between large pages.
                                bytes = null;
                                table2 = null;
                                GC.Collect();
                            }
                        }
                        Counter++;
                    }
                }

                // A table is added to Tables only after all its entries are written, so the
                // manifest lists only tables that were fully processed.
                backupContent.Tables.Add(exportTable);
                progress += progressPerTable;
                if (onProgress != null)
                    onProgress.Invoke(Convert.ToInt32(progress < 100 ? progress : 100));
            }
        }

        /// <summary>
        /// Builds the ORDER BY list for paged reads. It uses the primary key first, then the first
        /// unique index without a filter, and otherwise every column whose type can be sorted on.
        /// </summary>
        static string GetOrderByColumns(Table table)
        {
            var indexes = table.Indexes.Cast<Microsoft.SqlServer.Management.Smo.Index>().ToList();
            // A filtered unique index only guarantees uniqueness for the rows it covers, so it is
            // passed over.
            var key = indexes.FirstOrDefault(x => x.IndexKeyType == IndexKeyType.DriPrimaryKey)
                ?? indexes.FirstOrDefault(x => x.IsUnique && !x.HasFilter);
            if (key == null)
            {
                // Without a unique key, every sortable column is ordered on.
                SqlDataType[] notSortable = { SqlDataType.Text, SqlDataType.NText, SqlDataType.Image, SqlDataType.Xml, SqlDataType.Geography, SqlDataType.Geometry, SqlDataType.UserDefinedType, SqlDataType.Json, SqlDataType.Vector };
                // Column names are bracketed, and any ] inside them is doubled. For example, a]b
                // becomes [a]]b].
                var sortable = table.Columns.Cast<Column>().Where(c => !notSortable.Contains(c.DataType.SqlDataType)).Select(c => $"[{c.Name.Replace("]", "]]")}]").ToList();
                // If no column can be sorted on, the first column is used anyway.
                return sortable.Count > 0 ? string.Join(", ", sortable) : $"[{table.Columns[0].Name.Replace("]", "]]")}]";
            }
            // Included columns are stored in the index but are not part of its key, so they are
            // left out of the ordering.
            return string.Join(", ", key.IndexedColumns.Cast<IndexedColumn>().Where(c => !c.IsIncluded).Select(c => $"[{c.Name.Replace("]", "]]")}]"));
        }

        /// <summary>
        /// Backup-side exclude test against the bare table name, without the schema. Both the name
        /// and the pattern are lowercased first, so the match ignores case.
        /// </summary>
        static bool CheckForTableExclude(IndependentSqlBackupSettings backupSettings, Table? databaseTable)
        {
            if (databaseTable == null)
                return false;

            string tableName = databaseTable.Name.ToLowerInvariant();
            string? excludeString = backupSettings.ExcludeTablesString?.ToLowerInvariant();

            if (string.IsNullOrWhiteSpace(excludeString))
                return false;

            // Regex matches anywhere in the name unless the pattern is anchored. A type not listed
            // here excludes nothing.
            return backupSettings.ExcludeTablesStringType switch
            {
                ExcludeStringType.Exact => tableName == excludeString,
                ExcludeStringType.Contains => tableName.Contains(excludeString),
                ExcludeStringType.StartsWith => tableName.StartsWith(excludeString),
                ExcludeStringType.EndsWith => tableName.EndsWith(excludeString),
                ExcludeStringType.Regex => Regex.IsMatch(tableName, excludeString),
                _ => false,
            };
        }

        /// <summary>
        /// Restores a database by the backup container
        /// </summary>
        /// <param name="restoreSettings"></param>
        /// <param name="onLog"></param>
        /// <param name="onProgress"></param>
        /// <returns></returns>
        public static OperationResult Restore(IndependentSqlRestoreSettings restoreSettings, Action<LogEntry>? onLog = null, Action<int>? onProgress = null)
        {
            // Unlike the backup method, Restore has no catch. Exceptions, such as a failed bulk
            // copy rethrown by RestoreData, reach its caller.
            if (restoreSettings == null)
                return new OperationResult(false, "Settings not specified");

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Information, "Connecting to server and database");
            // A new SqlConnection is built from the connection string, so SMO does not share the
            // settings' connection object used by the later SqlHelper and bulk-copy calls.
            Server smoServer = new(new ServerConnection(new SqlConnection(restoreSettings.SqlConnection.ConnectionString))
            {
                StatementTimeout = 43200
            });

            string path = restoreSettings.BackupFilePath;
            IndependentSqlBackupContent? backupContent = null;

            // On a Linux host, WithoutSubfolder is forced, so the data files go to the server's
            // default folder and CreateDatabase makes no folder.
            if (smoServer.HostPlatform == "Linux")
            {
                restoreSettings.WithoutSubfolder = true;
                if (onLog != null)
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Warning, $"Restoring on Linux system, using WithoutSubfolder method");
            }

            //Database creation Preperation
            bool overwriteExisting = false;
            if (smoServer.Databases.Contains(restoreSettings.DatabaseName))
            {
                // Overwrite drops the existing database once the archive has been read and
                // checked. Otherwise the restore goes to a new name with a timestamp suffix, for
                // example "Db_20240101_120000", and later steps read the changed DatabaseName.
                if (restoreSettings.OverwriteExisting)
                {
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Trace, $"Database already exist on Server and will be overwritten");
                    overwriteExisting = true;
                }
                else
                {
                    restoreSettings.DatabaseName = $"{restoreSettings.DatabaseName}_{DateTime.Now:yyyyMMdd_HHmmss}";
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Trace, $"Database already exist, but overwriting ist disabled. Database will be restored under ne unique name ({restoreSettings.DatabaseName})");
                }
            }

            // The archive is read in place. Entries are extracted into memory one at a time, and
            // the file is released when this block ends.
            using (var container = new ZipFile(path))
            {
                var contentFile = container.Entries.FirstOrDefault(x => x.FileName == ContentFilePath);
                if (contentFile == null)
                    return new OperationResult(false, "No content file found, invalid backup!");

                using (MemoryStream ms = new())
                {
                    contentFile.Extract(ms);
                    // The manifest drives the rest of the restore: its error list, its table list
                    // and each table's entry names.
                    backupContent = new Deserializer().OpenFromXmlByteArray<IndependentSqlBackupContent>(ms.GetBuffer(), out SerializeHelperReturnParameter ret);
                    if (!ret.Successful)
                        return new OperationResult(false, "Backup file content could not be deserialized");
                }

                var serverVersion = smoServer.Version.ToSqlServerVersion();
                // The refusal happens only when a script error was recorded for exactly this
                // server's version. The archive is checked again for a matching script in
                // CreateDatabase.
                var errorVersion = backupContent.SchemaCreationErrors.FirstOrDefault(x => x.ServerVersion == (int?)serverVersion);
                if (errorVersion != null)
                {
                    return new OperationResult(false, $"This export could not be importet on {serverVersion.ToVersionName()} due to database limitations: {errorVersion.Reason}");
                }

                // The existing database is dropped only after the archive and version checks pass,
                // so an unusable archive leaves it in place.
                if (overwriteExisting)
                {
                    OperationResult r = SqlHelper.DeleteDatabaseIfExist(restoreSettings.SqlConnection, restoreSettings.DatabaseName);
                    if (!r.Successful)
                        return r;
                }

                // Schemas and tables must exist before RestoreData bulk-copies rows into them, so
                // any failure here ends the restore.
                OperationResult databaseResult = CreateDatabase(smoServer, restoreSettings, container, backupContent, onLog);
                if (!databaseResult.Successful)
                    return databaseResult;

                OperationResult contentResult = RestoreData(restoreSettings, container, backupContent, onLog, onProgress);
                if (!contentResult.Successful)
                    return contentResult;
            }
            return new OperationResult();
        }

        /// <summary>
        /// Restore-side exclude test. It applies the same rule to the names stored in the manifest
        /// and checks only tables listed in Tables.
        /// </summary>
        static bool CheckForTableExclude(IndependentSqlRestoreSettings backupSettings, ExportTable? databaseTable)
        {
            if (databaseTable == null)
                return false;

            // The stored name comes from table.ToString(), "[schema].[name]", so the bare name is
            // taken from it, as backup matches.
            string tableName = databaseTable.TableName;
            // Example: "[dbo].[Orders]" has its separator at 4. The substring starts at 7 and is
            // 14 - 4 - 4 = 6 characters long, which gives "Orders".
            int separator = tableName.LastIndexOf("].[", StringComparison.Ordinal);
            if (separator >= 0 && tableName.EndsWith("]"))
                tableName = tableName.Substring(separator + 3, tableName.Length - separator - 4).Replace("]]", "]");
            tableName = tableName.ToLowerInvariant();
            string? excludeString = backupSettings.ExcludeTablesString?.ToLowerInvariant();

            if (string.IsNullOrWhiteSpace(excludeString))
                return false;

            return backupSettings.ExcludeTablesStringType switch
            {
                ExcludeStringType.Exact => tableName == excludeString,
                ExcludeStringType.Contains => tableName.Contains(excludeString),
                ExcludeStringType.StartsWith => tableName.StartsWith(excludeString),
                ExcludeStringType.EndsWith => tableName.EndsWith(excludeString),
                ExcludeStringType.Regex => Regex.IsMatch(tableName, excludeString),
                _ => false,
            };
        }

        /// <summary>
        /// Creates the empty database with explicit data and log file paths, then the user schemas,
        /// then the tables from the script that matches this server's version.
        /// </summary>
        static OperationResult CreateDatabase(Server smoServer, IndependentSqlRestoreSettings settings, ZipFile zipFile, IndependentSqlBackupContent backupContent, Action<LogEntry>? onLog)
        {
            string databaseName = settings.DatabaseName;

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Information, $"Creating Database {databaseName}");
            // DefaultFile (the master database's folder where none is set) and the custom path
            // both get a trailing slash added here.
            string path = (settings.WithoutSubfolder
                            ? (string.IsNullOrEmpty(smoServer.DefaultFile) ? smoServer.MasterDBPath : smoServer.DefaultFile)
                            : GetDatabasePath(settings)).AddSlash();

            // ] is doubled inside the bracketed identifier and ' is doubled inside the N''
            // literals. For example, a name Sales'Db becomes N'Sales''Db' in the file name.
            string quotedName = databaseName.Replace("]", "]]");
            string literalName = databaseName.Replace("'", "''");
            string literalPath = path.Replace("'", "''");

            //Create database with folder
            string createDatabaseQuery = @$"USE [master]


CREATE DATABASE [{quotedName}]
 CONTAINMENT = NONE
 ON  PRIMARY 
( NAME = N'{literalName}', FILENAME = N'{literalPath}{literalName}.mdf' , MAXSIZE = UNLIMITED, FILEGROWTH = 1024KB )
 LOG ON 
( NAME = N'{literalName}_log', FILENAME = N'{literalPath}{literalName}.ldf' , MAXSIZE = 2048GB , FILEGROWTH = 10%)";
            // The target folder is created through SqlHelper on the server before CREATE DATABASE,
            // because the data files are placed inside it.
            if (!settings.WithoutSubfolder)
            {
                OperationResult e = SqlHelper.CreateFolder(settings.SqlConnection, path);
                if (!e.Successful)
                    return e;
            }
            OperationResult a = SqlHelper.ExecuteSqlQuery(settings.SqlConnection, createDatabaseQuery);
            if (!a.Successful)
                return a;


            // DatabaseSchema entries are run one by one, before the tables. The table script can
            // then refer to schemas other than dbo.
            List<ZipEntry>? schemaEntries = zipFile.Entries.Where(x => x.FileName.StartsWith("DatabaseSchema")).ToList();
            if (schemaEntries != null && schemaEntries.Any())
            {
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Information, $"Creating Schemas");
                foreach (ZipEntry item in schemaEntries)
                {
                    using (MemoryStream ms = new())
                    {
                        item.Extract(ms);
                        byte[] bytes = ms.ToArray();
                        Database database = smoServer.Databases[settings.DatabaseName];
                        // The entry name without brackets and extension is compared with the
                        // schemas already present. For example, DatabaseSchema/[sales].sql becomes
                        // sales, so a schema that exists already, such as dbo on a new database,
                        // is not created again.
                        if (database.Schemas.Contains(Path.GetFileNameWithoutExtension(item.FileName.Replace("[", string.Empty).Replace("]", string.Empty))))
                            continue;
                        // Decoded as UTF-16LE, the same encoding CreateSqlSchemaScripts uses to
                        // write these entries.
                        var content = Encoding.Unicode.GetString(bytes);
                        database.ExecuteNonQuery(content);
                    }
                }
            }

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Information, $"Creating Tables");

            //Get correct script, which was created by sql engine
            var version = smoServer.Version.ToSqlServerVersion();
            // Entries are looked up with a forward slash, while the backup writes them with a
            // backslash.
            string schemaFileName = $"Schema/{version}.sql";
            // When the archive has no script for this server version, the restore stops with a
            // failed result.
            ZipEntry? value = zipFile.Entries.FirstOrDefault(x => x.FileName == schemaFileName);
            if (value == null)
                return new OperationResult(false, $"No table script found for {version.ToVersionName()}");

            //Building sql query
            string createTablesQuery = $"USE [{quotedName}]\n";
            using (MemoryStream ms = new())
            {
                value.Extract(ms);
                // Only the decoded text is used. The detected encoding returned by the method is
                // discarded.
                _ = DetectTextEncoding(ms.ToArray(), out string text);
                createTablesQuery += $"{text}";
            }

            //Create tables
            OperationResult b = SqlHelper.ExecuteSqlQuery(settings.SqlConnection, createTablesQuery);
            if (!b.Successful)
                return b;

            return new OperationResult();
        }

        /// <summary>
        /// Guesses a byte array's text encoding and returns the decoded text through the out
        /// parameter. The order of checks is byte order marks, then a UTF-8 sequence scan, then
        /// zero-byte counts for UTF-16, then a charset= or encoding= declaration, and finally
        /// Encoding.Default. Only the first taster bytes are examined by the last three checks.
        /// </summary>
        static Encoding DetectTextEncoding(byte[] bytes, out string text, int taster = 1000)
        {
            // The UTF-32LE mark begins with FF FE, like the UTF-16LE mark, so the four-byte marks
            // are tested before the two-byte ones. The mark bytes are skipped when decoding.
            if (bytes.Length >= 4 && bytes[0] == 0x00 && bytes[1] == 0x00 && bytes[2] == 0xfe && bytes[3] == 0xff)
            { text = Encoding.GetEncoding("utf-32BE").GetString(bytes, 4, bytes.Length - 4); return Encoding.GetEncoding("utf-32BE"); }  // UTF-32BE with BOM
            else if (bytes.Length >= 4 && bytes[0] == 0xff && bytes[1] == 0xfe && bytes[2] == 0x00 && bytes[3] == 0x00)
            { text = Encoding.UTF32.GetString(bytes, 4, bytes.Length - 4); return Encoding.UTF32; }  // UTF-32LE with BOM
            else if (bytes.Length >= 2 && bytes[0] == 0xfe && bytes[1] == 0xff)
            { text = Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2); return Encoding.BigEndianUnicode; } // UTF-16BE with BOM
            else if (bytes.Length >= 2 && bytes[0] == 0xff && bytes[1] == 0xfe)
            { text = Encoding.Unicode.GetString(bytes, 2, bytes.Length - 2); return Encoding.Unicode; }  // UTF-16LE with BOM
            else if (bytes.Length >= 3 && bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf)
            { text = Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3); return Encoding.UTF8; }  // UTF-8 with BOM
            else if (bytes.Length >= 3 && bytes[0] == 0x2b && bytes[1] == 0x2f && bytes[2] == 0x76)
            { text = Encoding.UTF7.GetString(bytes, 3, bytes.Length - 3); return Encoding.UTF7; }  // UTF-7 with BOM
            // A taster of 0 means the whole array.
            if (taster == 0 || taster > bytes.Length)
                taster = bytes.Length;    // Taster size can't be bigger than the filesize obviously.

            int i = 0;
            bool utf8 = false;
            // Stopping four bytes early keeps i + 3 within the array for the longest sequence
            // check.
            while (i < taster - 4)
            {
                if (bytes[i] <= 0x7F)
                { i += 1; continue; }     // If all characters are below 0x80, then it is valid UTF8, but UTF8 is not 'required' (and therefore the text is more desirable to be treated as the default codepage of the computer). Hence, there's no "utf8 = true;" code unlike the next three checks.
                // A two-byte lead (C2–DF) must be followed by one continuation byte in 80–BF.
                if (bytes[i] >= 0xC2 && bytes[i] <= 0xDF && bytes[i + 1] >= 0x80 && bytes[i + 1] < 0xC0)
                { i += 2; utf8 = true; continue; }
                if (bytes[i] >= 0xE0 && bytes[i] <= 0xF0 && bytes[i + 1] >= 0x80 && bytes[i + 1] < 0xC0 && bytes[i + 2] >= 0x80 && bytes[i + 2] < 0xC0)
                { i += 3; utf8 = true; continue; }
                if (bytes[i] >= 0xF0 && bytes[i] <= 0xF4 && bytes[i + 1] >= 0x80 && bytes[i + 1] < 0xC0 && bytes[i + 2] >= 0x80 && bytes[i + 2] < 0xC0 && bytes[i + 3] >= 0x80 && bytes[i + 3] < 0xC0)
                { i += 4; utf8 = true; continue; }
                // Any byte that fits none of the patterns ends the scan and rules out UTF-8, even
                // if valid sequences came before it.
                utf8 = false; break;
            }
            if (utf8 == true)
            {
                text = Encoding.UTF8.GetString(bytes);
                return Encoding.UTF8;
            }

            double threshold = 0.1;   // pick a zero threshold value suitable for your text.  If you find that this method is not agreeing with "trusted" external providers then reduce the threshold... and vice versa.
            int count = 0;
            // Only half the positions are sampled but the count is divided by the whole taster, so
            // the ratio is at most 0.5. For example, 1000 bytes of ASCII text in UTF-16LE give 500
            // zeros at odd positions, a ratio of 0.5, which exceeds 0.1.
            for (int n = 0; n < taster; n += 2)
                if (bytes[n] == 0) count++;
            if (((double)count) / taster > threshold) { text = Encoding.BigEndianUnicode.GetString(bytes); return Encoding.BigEndianUnicode; }
            count = 0;
            for (int n = 1; n < taster; n += 2)
                if (bytes[n] == 0) count++;
            if (((double)count) / taster > threshold) { text = Encoding.Unicode.GetString(bytes); return Encoding.Unicode; }   // (little-endian)

            // Search for meta charset
            for (int n = 0; n < (taster - 9); n++)
            {
                if (((bytes[n + 0] == 'c' || bytes[n + 0] == 'C') && (bytes[n + 1] == 'h' || bytes[n + 1] == 'H') && (bytes[n + 2] == 'a' || bytes[n + 2] == 'A') && (bytes[n + 3] == 'r' || bytes[n + 3] == 'R') && (bytes[n + 4] == 's' || bytes[n + 4] == 'S') && (bytes[n + 5] == 'e' || bytes[n + 5] == 'E') && (bytes[n + 6] == 't' || bytes[n + 6] == 'T') && (bytes[n + 7] == '=')) ||
                    ((bytes[n + 0] == 'e' || bytes[n + 0] == 'E') && (bytes[n + 1] == 'n' || bytes[n + 1] == 'N') && (bytes[n + 2] == 'c' || bytes[n + 2] == 'C') && (bytes[n + 3] == 'o' || bytes[n + 3] == 'O') && (bytes[n + 4] == 'd' || bytes[n + 4] == 'D') && (bytes[n + 5] == 'i' || bytes[n + 5] == 'I') && (bytes[n + 6] == 'n' || bytes[n + 6] == 'N') && (bytes[n + 7] == 'g' || bytes[n + 7] == 'G') && (bytes[n + 8] == '=')))
                {
                    // Skips past "charset=" (8 characters) or "encoding=" (9 characters) to the
                    // start of the name.
                    if (bytes[n + 0] == 'c' || bytes[n + 0] == 'C') n += 8; else n += 9;
                    if (bytes[n + 0] == '\"' || bytes[n + 0] == '\'') n++;
                    int oldn = n;
                    // The name is read as letters, digits, _ and -. A closing quote or any other
                    // character ends it.
                    while (n < taster && (bytes[n] == '_' || bytes[n] == '-' || (bytes[n] >= '0' && bytes[n] <= '9') || (bytes[n] >= 'a' && bytes[n] <= 'z') || (bytes[n] >= 'A' && bytes[n] <= 'Z')))
                    { n++; }
                    byte[] nb = new byte[n - oldn];
                    Array.Copy(bytes, oldn, nb, 0, n - oldn);
                    try
                    {
                        // Encoding.GetEncoding throws for a name it does not know. The catch then
                        // leaves the search, and the default is used.
                        string internalEnc = Encoding.ASCII.GetString(nb);
                        text = Encoding.GetEncoding(internalEnc).GetString(bytes);
                        return Encoding.GetEncoding(internalEnc);
                    }
                    catch { break; }    // If C# doesn't recognize the name of the encoding, break.
                }
            }

            // If all else fails, the encoding is probably (though surely not definitely) the user's local codepage!  One might present to the user a list of alternative encodings as shown here: http://stackoverflow.com/questions/8509339/what-is-the-most-common-encoding-of-each-language
            // A full list can be found using Encoding.GetEncodings();
            text = Encoding.Default.GetString(bytes);
            return Encoding.Default;
        }

        /// <summary>
        /// Folder for the data files when subfolders are used. An explicit location wins, then a
        /// folder on a given drive, then a per-database folder under the server's database path.
        /// CreateDatabase adds the trailing slash where one is missing.
        /// </summary>
        static string GetDatabasePath(IndependentSqlRestoreSettings settings)
        {
            if (!string.IsNullOrWhiteSpace(settings.PathToDifferentDatabaseLocation))
                return settings.PathToDifferentDatabaseLocation;

            if (!string.IsNullOrWhiteSpace(settings.PathToDifferentDatabaseDrive))
                return ($"{settings.PathToDifferentDatabaseDrive.AddSlash()}Datenbanken\\{settings.DatabaseName}");

            return $"{SqlHelper.GetServerDatabasesPath(settings.SqlConnection).AddSlash()}{settings.DatabaseName}\\";
        }

        /// <summary>
        /// Loads every table listed in the manifest from its data entries with SqlBulkCopy, on a
        /// single connection, with foreign keys disabled for the whole load.
        /// </summary>
        static OperationResult RestoreData(IndependentSqlRestoreSettings settings, ZipFile zipFile, IndependentSqlBackupContent backupContent, Action<LogEntry>? onLog, Action<int>? onProgress)
        {
            double progress = 0;
            // Excluded tables skip the progress step, so the callback can stay below 100 when
            // tables are excluded.
            double progressPerTable = 100d / backupContent.Tables.Count;

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Information, "Restoring data");
            // A separate connection is opened from the connection string and used for the key
            // toggling and every bulk copy.
            using (var connection = new SqlConnection(settings.SqlConnection.ConnectionString))
            {
                connection.Open();

                // With foreign keys disabled, tables can load in manifest order whatever their
                // dependencies.
                OperationResult d = SqlHelper.DisableForeignKeys(connection, settings.DatabaseName);
                if (!d.Successful)
                    return d;
                foreach (var table in backupContent.Tables)
                {
                    if (CheckForTableExclude(settings, table))
                    {
                        LogEntryHelpers.Log(onLog, LogEntry.LogType.Trace, $"Table {table.TableName} is excluded from restore via settings");
                        continue;
                    }

                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Trace, $"Restoring table {table.TableName} ({table.Records} records, {Math.Round(table.Size / 1024d / 1024d, 2)}MB)");

                    foreach (var backupFile in table.BackupFiles)
                    {
                        using (MemoryStream ms = new())
                        {
                            if (table.BackupFiles.Count > 1)
                                LogEntryHelpers.Log(onLog, LogEntry.LogType.Trace, $"Part {table.BackupFiles.IndexOf(backupFile) + 1}/{table.BackupFiles.Count} ({backupFile.RecordsCount} records)");

                            // Manifest names use backslashes while zip entry names use forward
                            // slashes, so the name is converted before comparing.
                            ZipEntry? zipTable = zipFile.FirstOrDefault(x => x.FileName == backupFile.Filename.Replace("\\", "/"));
                            if (zipTable == null)
                            {
                                LogEntryHelpers.Log(onLog, LogEntry.LogType.Warning, $"Table {backupFile.Filename} content was nor found");
                                continue;
                            }

                            zipTable.Extract(ms);

                            DataTableSerializer.DeserializeFromByteArray(ms.GetBuffer()).Deconstruct(out Error? error, out DataTable? loadedTable);
                            if (error != null)
                            {
                                LogEntryHelpers.Log(onLog, LogEntry.LogType.Error, $"Error deserializing table {table.TableName}: {error.ShortMessage}");
                                // A part that cannot be deserialized is logged and skipped. The
                                // remaining parts and tables still load.
                                continue;
                            }

                            // KeepIdentity inserts the identity values from the backup instead of
                            // letting the server generate new ones, which keeps references between
                            // tables intact.
                            using (var bulkCopy = new SqlBulkCopy(connection, SqlBulkCopyOptions.KeepIdentity, null))
                            {
                                bulkCopy.BulkCopyTimeout = connection.ConnectionTimeout;
                                // The destination is the stored two-part bracketed name, resolved
                                // on this connection.
                                bulkCopy.DestinationTableName = table.TableName;
                                try
                                {
                                    bulkCopy.WriteToServer(loadedTable);
                                }
                                catch
                                {
                                    // Foreign keys are re-enabled before the exception is
                                    // rethrown, so a failed load does not leave them disabled.
                                    SqlHelper.EnableForeignKeys(connection, settings.DatabaseName);
                                    throw;
                                }
                            }
                        }


                    }

                    progress += progressPerTable;
                    if (onProgress != null)
                        onProgress.Invoke(Convert.ToInt32(progress < 100 ? progress : 100));
                }

                // Constraints are re-enabled after every table has loaded, or before a failed bulk
                // copy is rethrown.
                OperationResult e = SqlHelper.EnableForeignKeys(connection, settings.DatabaseName);
                if (!e.Successful)
                    return e;
                // Close happens here only on success. On the early returns and the rethrow, the
                // using block disposes the connection.
                connection.Close();
                return new OperationResult();
            }
        }


    }
}
