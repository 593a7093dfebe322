/*
 * Copies every table of a SQL Server database, read through SMO and a SqlConnection, into
 * serialized DataTable entries of a zip archive, and loads such entries back with SqlBulkCopy.
 * BackupData records each table and the names of its entries in the shared
 * IndependentSqlBackupContent, and RestoreData walks that same list to find the entries again, so
 * this list is what links the two. Both report progress per table through the context, optionally
 * remapped by customProgress, and both skip tables matched by the exclude settings through the
 * CheckForTableExclude overloads. Restore keeps foreign keys turned off for the whole load.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.FileManagementHelper.Helper;
using ZENSANIA.SerializeHelper.Serializers;
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;
using ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Model;
using static ZENSANIA.SqlServerAndDatabaseHelper.Model.Enums;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;

namespace ZENSANIA.SqlServerAndDatabaseHelper.IndependentDatabaseBackupHelper.Helpers
{
    /// <summary>
    ///     Helper for backing up data to external storage
    /// </summary>
    public static class BackupHelper
    {
        /// <summary>
        ///     Backups all data on specified database to archive
        /// </summary>
        public static void BackupData(BackupperContext context, IndependentSqlBackupSettings backupSettings,
            IndependentSqlBackupContent backupContent, ZipArchive archive, Func<int, int> customProgress = null)
        {
            // Only tables that are actually backed up advance the progress, because an excluded
            // table continues before the update at the end of the loop; with 8 tables of which 2
            // are excluded, the progress ends at 75.
            var currentProgress = 0.0;
            var multiplier = 100.0 / context.Database.Tables.Count;
            var connection = context.SqlConnection;

            foreach (Table table in context.Database.Tables)
            {
                // Schleife über alle vorhandenen Tabellen
                var tableName = table.ToString();
                // SMO reports DataSpaceUsed in kilobytes, so dividing by 1024 gives megabytes here
                // and multiplying by 1024 below gives bytes; for example, 51200 KB is 50 MB and is
                // saved in one piece.
                var sizeMB = table.DataSpaceUsed / 1024.0;

                var exportTable = new ExportTable
                {
                    TableName = tableName,
                    Size = Convert.ToInt64(table.DataSpaceUsed * 1024.0),
                    Records = table.RowCount
                };

                // Backup matches the exclude string against the table's bare Name. An excluded
                // table is still recorded with its size and row count under ExcludedTables, but it
                // gets no entries and is not added to Tables.
                if (!string.IsNullOrWhiteSpace(backupSettings.ExcludeTablesString) &&
                    CheckForTableExclude(backupSettings, table))
                {
                    backupContent.TableExcludeSettings.ExcludedTables.Add(exportTable);

                    context.OnLog.Log(LogEntry.LogType.Info, $"Skipping backup for table {table} due to exclude settings");

                    continue;
                }
                // If tables size is smaller than 100 MB, we can save it in one go
                if (sizeMB < 100)
                {
                    context.OnLog.Log(LogEntry.LogType.Info, "Backing up data from " + tableName);
                    using DbDataAdapter adapter =
                        new SqlDataAdapter("SELECT * FROM " + tableName, connection);
                    var dataTable = new DataTable(tableName);
                    // The query timeout reuses the connection's timeout value.
                    adapter.SelectCommand.CommandTimeout = connection.ConnectionTimeout;
                    adapter.Fill(dataTable);
                    // An empty table produces no archive entry, but it is still added to Tables
                    // with an empty BackupFiles list, so restore has nothing to load for it.
                    if (dataTable.Rows.Count > 0)
                    {
                        var (error, bytes) = DataTableSerializer.SerializeToByteArray(dataTable);
                        if (error != null)
                        {
                            context.OnLog.Log(LogEntry.LogType.Error, "Error while serializing data from " + tableName + ": " + error.ShortMessage);
                            // A serialization failure ends the backup, which the backupper
                            // returns as failed.
                            throw new InvalidOperationException("Error while serializing data from " + tableName + ": " + error.ShortMessage);
                        }
                        else
                        {
                            // The entry name puts the table's ToString form under the context's
                            // data folder, and restore finds the entry again by this stored name.
                            var path = context.Paths.Data + "\\" + tableName + ".bak";

                            using Stream entry = archive.CreateEntry(path, CompressionLevel.Fastest).Open();
                            entry.Write(bytes, 0, bytes.Length);

                            exportTable.BackupFiles.Add(new BackupFile
                            {
                                Filename = path
                            });
                        }
                    }
                }
                else
                {
                    // If table is bigger than 100 MB, we have to save it in batches, so 1% per batch
                    var sizePerPercent = Math.Round(sizeMB / 100, MidpointRounding.AwayFromZero);
                    // For 250 MB and 900,000 rows, sizePerPercent rounds 2.5 away from zero to 3
                    // and recordsPerPercent becomes 300,000. The table is then read in three
                    // batches plus one empty fetch that ends the loop. Because sizeMB is at least
                    // 100 in this branch, sizePerPercent is at least 1.
                    var recordsCount = table.RowCount;
                    var recordsPerPercent = Convert.ToInt32(Math.Round(recordsCount / sizePerPercent,
                        MidpointRounding.ToEven));
                    var currentBatch = 0;
                    var batchCount = 0;

                    var exit = false;
                    // The loop keeps fetching pages until one comes back with no rows; it never
                    // compares the offset with RowCount.
                    while (exit == false)
                    {
                        // Paging with OFFSET needs a stable ORDER BY so that consecutive batches
                        // neither repeat nor skip rows; GetBatchOrderBy supplies key columns where
                        // it can.
                        context.OnLog.Log(LogEntry.LogType.Info, $"Backing up data from {tableName} in batch. ({currentBatch} / {recordsCount})");
                        using DbDataAdapter adapter = new SqlDataAdapter($"SELECT * FROM {tableName} " +
                                                                         $"ORDER BY {GetBatchOrderBy(table)} " +
                                                                         $"OFFSET {currentBatch} ROWS FETCH NEXT {recordsPerPercent} ROWS ONLY", connection);
                        adapter.SelectCommand.CommandTimeout = connection.ConnectionTimeout;
                        var dataTable = new DataTable(tableName);
                        adapter.Fill(dataTable);
                        if (dataTable.Rows.Count > 0)
                        {
                            var (error, bytes) = DataTableSerializer.SerializeToByteArray(dataTable);
                            if (error != null)
                            {
                                context.OnLog.Log(LogEntry.LogType.Error, "Error while serializing data from " + tableName + ": " + error.ShortMessage);
                                // A failed batch ends the backup, as a failed small table does.
                                throw new InvalidOperationException("Error while serializing data from " + tableName + ": " + error.ShortMessage);
                            }

                            // Batch entries are numbered from 0 under a fixed Data folder, one
                            // name per batch ending in _0.bak, _1.bak and so on. Each entry
                            // records its own row count so restore can log the part sizes.
                            var path = $"Data\\{tableName}_{batchCount}.bak";
                            archive.PutNextEntry(path, bytes);

                            exportTable.BackupFiles.Add(new BackupFile
                            {
                                Filename = path,
                                RecordsCount = dataTable.Rows.Count
                            });

                            // The offset advances by the batch size only after a non-empty batch.
                            // batchCount still increments on the final empty fetch, which adds no
                            // entry.
                            currentBatch += recordsPerPercent;
                            GC.Collect();
                        }
                        else
                        {
                            exit = true;
                        }

                        batchCount++;
                    }
                }
                backupContent.Tables.Add(exportTable);

                currentProgress += multiplier;
                // The running sum is capped at 100 before conversion in case floating-point
                // addition passes it. When customProgress is given, it maps the value before
                // OnProgress receives it.
                var intResult = Convert.ToInt32(currentProgress < 100 ? currentProgress : 100);
                context.OnProgress?.Invoke(customProgress?.Invoke(intResult) ?? intResult);

                GC.Collect();
            }
        }

        /// <summary>
        ///     Restores data from archive to database
        /// </summary>
        public static OperationResult RestoreData(BackupperContext context,
            IndependentSqlRestoreSettings settings, ZipArchive archive,
            IndependentSqlBackupContent backupContent, Func<int, int> customProgress = null)
        {
            var currentProgress = 0.0;
            var multiplier = 100.0 / backupContent.Tables.Count;

            context.OnLog.Log(LogEntry.LogType.Preparing, "Restoring data");
            // Foreign keys are turned off before any rows are loaded so tables can be filled in
            // any order; if a step below fails, they are turned on again.
            Result fk = context.Database.DisableForeignKeys();
            // If foreign keys cannot be turned off, nothing is restored and that result is
            // returned as is.
            if (!fk.Successful)
            {
                return fk;
            }

            foreach (ExportTable item in backupContent.Tables)
            {
                // Restore exclusion matches against the bare table name taken from the stored
                // name, which comes from table.ToString() and so may include schema and brackets,
                // as backup does.
                if (!string.IsNullOrWhiteSpace(settings.ExcludeTablesString) &&
                    CheckForTableExclude(settings, item) == true)
                {
                    context.OnLog.Log(LogEntry.LogType.Info, "Table " + item.TableName + " is excluded from restore via settings");
                    continue;
                }

                // Size is stored in bytes, so two divisions by 1024 give megabytes; for example,
                // 5,242,880 bytes logs as 5MB.
                context.OnLog.Log(LogEntry.LogType.Info, $"Restoring table {item.TableName} ({item.Records} records, {Math.Round(item.Size / 1024.0 / 1024, 2)}MB)");
                foreach (BackupFile subitem in item.BackupFiles)
                {
                    using MemoryStream stream = new();

                    // Part numbers are logged only for tables stored in more than one entry.
                    if (item.BackupFiles.Count > 1)
                    {
                        context.OnLog.Log(LogEntry.LogType.Info, $"Part {item.BackupFiles.IndexOf(subitem) + 1} / {item.BackupFiles.Count} ({subitem.RecordsCount} records)");
                    }

                    // Normalize path separators to '/' for matching against zip entries
                    var normalizedFilename = subitem.Filename.Replace('\\', '/');
                    // The lookup ignores case and slash direction, so a stored Data\X.bak matches
                    // an entry named data/x.bak. A missing entry is logged and only that part is
                    // skipped; the rest of the table still loads.
                    var entry = archive.Entries.FirstOrDefault(x =>
                        string.Equals(x.FullName.Replace('\\', '/'), normalizedFilename, StringComparison.OrdinalIgnoreCase));

                    if (entry == null)
                    {
                        context.OnLog.Log(LogEntry.LogType.Warning, "Table " + subitem.Filename + " content was nor found");
                        continue;
                    }
                    entry.Extract(stream);
                    var (error, dataTable) = DataTableSerializer.DeserializeFromByteArray(stream.ToArray());
                    if (error != null)
                    {
                        context.OnLog.Log(LogEntry.LogType.Error, "Error while deserializing data from " + item.TableName + ": " + error.ShortMessage);
                        // Foreign keys are turned on again before returning; the tables restored
                        // so far stay loaded.
                        context.Database.EnableForeignKeys();
                        return error;
                    }
                    // Each part is copied over the SMO server's connection with KeepIdentity, so
                    // identity columns receive the stored values rather than newly generated ones.
                    // The stored table name is used as the destination as is.
                    using (SqlBulkCopy bulk = new(context.SmoServer.ConnectionContext.SqlConnectionObject, SqlBulkCopyOptions.KeepIdentity, null))
                    {
                        bulk.BulkCopyTimeout = context.SmoServer.ConnectionContext.SqlConnectionObject.ConnectionTimeout;
                        bulk.DestinationTableName = item.TableName;
                        try
                        {
                            bulk.WriteToServer(dataTable);
                        }
                        catch
                        {
                            // A failed bulk copy turns foreign keys back on and rethrows, so the
                            // caller sees the exception rather than a result.
                            context.Database.EnableForeignKeys();
                            throw;
                        }
                    }
                }
                currentProgress += multiplier;
                var intResult = Convert.ToInt32(currentProgress < 100 ? currentProgress : 100);
                context.OnProgress?.Invoke(customProgress?.Invoke(intResult) ?? intResult);
            }

            // Success is reported only if foreign keys come back on; otherwise that failing result
            // is returned.
            var result = context.Database.EnableForeignKeys();
            return result.Successful == false ? result : new OperationResult();
        }

        /// <summary>
        /// When ExcludeTablesStringType is null, both overloads fall back to Contains.
        /// </summary>
        private static bool CheckForTableExclude(IndependentSqlBackupSettings backupSettings, Table databaseTable) =>
            CheckForTableExclude(databaseTable.Name,
                backupSettings.ExcludeTablesStringType ?? ExcludeStringType.Contains,
                backupSettings.ExcludeTablesString);

        private static bool CheckForTableExclude(IndependentSqlRestoreSettings backupSettings, ExportTable databaseTable) =>
            CheckForTableExclude(GetBareTableName(databaseTable.TableName),
                backupSettings.ExcludeTablesStringType ?? ExcludeStringType.Contains,
                backupSettings.ExcludeTablesString);

        /// <summary>
        /// Takes the part after the last "].[" and removes one level of bracket quoting. For
        /// "[dbo].[My]]Table]" the separator is at index 4, Substring(6) gives "[My]]Table]", and
        /// stripping the brackets and undoubling gives "My]Table". This lets restore compare a bare
        /// name the way backup does; a name without "].[" or without surrounding brackets passes
        /// through unchanged.
        /// </summary>
        private static string GetBareTableName(string tableName)
        {
            if (tableName == null)
            {
                return null;
            }

            var separator = tableName.LastIndexOf("].[", StringComparison.Ordinal);
            var name = separator >= 0 ? tableName.Substring(separator + 2) : tableName;
            if (name.Length >= 2 && name.StartsWith("[") && name.EndsWith("]"))
            {
                name = name.Substring(1, name.Length - 2).Replace("]]", "]");
            }

            return name;
        }

        /// <summary>
        /// Uses the key columns of the first primary key or unfiltered unique index, in the order
        /// SMO lists them. Included columns are left out because they are not part of the key. Each
        /// name is bracket-quoted with ] doubled, so a key on Order]Id yields [Order]]Id].
        /// </summary>
        private static string GetBatchOrderBy(Table table)
        {
            foreach (Microsoft.SqlServer.Management.Smo.Index index in table.Indexes)
            {
                if ((index.IndexKeyType == IndexKeyType.DriPrimaryKey || index.IsUnique) && !index.HasFilter)
                {
                    var columns = index.IndexedColumns.Cast<IndexedColumn>()
                        .Where(c => !c.IsIncluded)
                        .Select(c => $"[{c.Name.Replace("]", "]]")}]")
                        .ToList();
                    if (columns.Count > 0)
                    {
                        return string.Join(", ", columns);
                    }
                }
            }

            // Without a unique key, every sortable column is ordered on.
            SqlDataType[] notSortable = { SqlDataType.Text, SqlDataType.NText, SqlDataType.Image, SqlDataType.Xml, SqlDataType.Geography, SqlDataType.Geometry, SqlDataType.UserDefinedType, SqlDataType.Json, SqlDataType.Vector };
            // The fallback leaves out text, image, xml, spatial, user-defined, json and vector
            // columns. If every column has one of these types, the first column is used on its
            // own.
            var sortable = table.Columns.Cast<Column>()
                .Where(c => !notSortable.Contains(c.DataType.SqlDataType))
                .Select(c => $"[{c.Name.Replace("]", "]]")}]")
                .ToList();

            return sortable.Count > 0 ? string.Join(", ", sortable) : $"[{table.Columns[0].Name.Replace("]", "]]")}]";
        }

        /// <summary>
        /// Both names are lowercased with invariant rules, so matching ignores case. A null name or
        /// a blank exclude string never excludes a table. For Contains with "log", a table named
        /// AuditLog matches. Any ExcludeStringType the switch does not handle returns false.
        /// </summary>
        private static bool CheckForTableExclude(string databaseName, ExcludeStringType excludeStringType, string excludeString)
        {
            if (databaseName == null)
            {
                return false;
            }

            string databaseNameLower = databaseName.ToLowerInvariant();
            string? excludeStringLower = excludeString?.ToLowerInvariant();

            if (string.IsNullOrWhiteSpace(excludeStringLower))
            {
                return false;
            }
            // Check for exact match, contains, startswith, endswith, or regex
            switch (excludeStringType)
            {
                case ExcludeStringType.Exact:
                    return databaseNameLower == excludeStringLower;
                case ExcludeStringType.Contains:
                    return databaseNameLower.Contains(excludeStringLower);
                case ExcludeStringType.StartsWith:
                    return databaseNameLower.StartsWith(excludeStringLower);
                case ExcludeStringType.EndsWith:
                    return databaseNameLower.EndsWith(excludeStringLower);
                case ExcludeStringType.Regex:
                    return Regex.IsMatch(databaseNameLower, excludeStringLower);
            }

            return false;
        }
    }
}
