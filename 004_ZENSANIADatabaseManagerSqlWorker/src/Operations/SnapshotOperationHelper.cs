/*
 * Static helpers for database snapshot work over a master connection. They list a database's data
 * files, build the CREATE DATABASE ... AS SNAPSHOT OF text, list the snapshots of a source, total
 * each snapshot's size on disk, end sessions and drop databases. The snapshot command places one
 * sparse file per data file beside its source file. Names and paths enter the DDL through
 * EscapeIdentifier and EscapeLiteral, while the queries pass the database name as a parameter.
 */
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DatabaseManager.Contracts.Model;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System.Data;
using System.IO;
using System.Text;

namespace ZENSANIA.DatabaseManager.SqlWorker.Operations
{
    internal static class SnapshotOperationHelper
    {
        internal static SqlConnection BuildMasterConnection(SQLServerConnection serverSetting)
        {
            return new SqlHelper().BuildSqlConnection(serverSetting, "master", false, 3600);
        }

        /// <summary>
        /// SQL Server requires every data file of the source to be listed by its logical name.
        /// Example: snapshot S of Src with files A and B in one directory gives CREATE DATABASE [S]
        /// ON ( NAME = [A], FILENAME = '&lt;dir&gt;\S.snapshot' ), ( NAME = [B], FILENAME =
        /// '&lt;dir&gt;\S_2.snapshot' ) AS SNAPSHOT OF [Src];
        /// </summary>
        internal static string BuildSnapshotCreateCommand(string sourceDatabaseName, string snapshotDatabaseName, System.Collections.Generic.IReadOnlyList<(string Name, string Path)> dataFiles)
        {
            var builder = new StringBuilder();
            builder.Append($"CREATE DATABASE {EscapeIdentifier(snapshotDatabaseName)} ON ");

            for (var index = 0; index < dataFiles.Count; index++)
            {
                var file = dataFiles[index];
                if (index > 0)
                {
                    builder.Append(", ");
                }

                builder.Append($"( NAME = {EscapeIdentifier(file.Name)}, FILENAME = '{EscapeLiteral(BuildSnapshotFilePath(snapshotDatabaseName, file.Path, index))}' )");
            }

            builder.Append($" AS SNAPSHOT OF {EscapeIdentifier(sourceDatabaseName)};");
            return builder.ToString();
        }

        internal static void DropDatabase(SqlConnection connection, string databaseName)
        {
            // CommandTimeout 0 lets the command wait without a limit. The name is escaped because
            // DDL can't take parameters.
            using var command = new SqlCommand($"DROP DATABASE {EscapeIdentifier(databaseName)}", connection)
            {
                CommandTimeout = 0
            };
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Wraps the name in brackets and doubles each ], so a]b becomes [a]]b].
        /// </summary>
        internal static string EscapeIdentifier(string name) => $"[{name.Replace("]", "]]")}]";

        /// <summary>
        /// Doubles single quotes only; the caller supplies the surrounding quotes, as
        /// BuildSnapshotCreateCommand does.
        /// </summary>
        internal static string EscapeLiteral(string value) => value.Replace("'", "''");

        internal static void ExecuteNonQuery(SqlConnection connection, string commandText)
        {
            using var command = new SqlCommand(commandText, connection)
            {
                CommandTimeout = 0
            };
            command.ExecuteNonQuery();
        }

        internal static System.Collections.Generic.List<(string Name, string Path)> GetDataFiles(SqlConnection connection, string databaseName)
        {
            // type = 0 keeps the data (ROWS) files and leaves out the log. Ordering by file_id
            // puts the primary file first, so it gets the unsuffixed snapshot file name. For an
            // unknown database, DB_ID returns NULL and the list is empty.
            using var command = new SqlCommand(@"SELECT name, physical_name
FROM sys.master_files
WHERE database_id = DB_ID(@databaseName) AND type = 0
ORDER BY file_id", connection)
            {
                CommandTimeout = 0
            };

            command.Parameters.Add(new SqlParameter("@databaseName", SqlDbType.NVarChar, 128)
            {
                Value = databaseName
            });

            using var reader = command.ExecuteReader();
            var results = new System.Collections.Generic.List<(string Name, string Path)>();
            while (reader.Read())
            {
                results.Add((reader.GetString(0), reader.GetString(1)));
            }

            return results;
        }

        internal static System.Collections.Generic.Dictionary<string, long> GetSnapshotActualSizes(SqlConnection connection)
        {
            // size_on_disk_bytes is what each file occupies on disk, summed per database. Only
            // databases with a source_database_id, which are snapshots, are kept, and the keys
            // compare case-insensitively.
            using var command = new SqlCommand(@"SELECT d.name, SUM(f.size_on_disk_bytes)
FROM sys.dm_io_virtual_file_stats(NULL, NULL) AS f
INNER JOIN sys.master_files AS mf ON f.database_id = mf.database_id AND f.file_id = mf.file_id
INNER JOIN sys.databases AS d ON d.database_id = f.database_id
WHERE d.source_database_id IS NOT NULL
GROUP BY d.name", connection)
            {
                CommandTimeout = 30
            };

            using var reader = command.ExecuteReader();
            var sizes = new System.Collections.Generic.Dictionary<string, long>(System.StringComparer.OrdinalIgnoreCase);
            while (reader.Read())
            {
                sizes[reader.GetString(0)] = reader.GetInt64(1);
            }

            return sizes;
        }

        internal static System.Collections.Generic.List<string> GetSnapshotsForSourceDatabase(SqlConnection connection, string databaseName)
        {
            // Returns the names sorted by name, or an empty list when the source has no snapshots
            // or does not exist.
            using var command = new SqlCommand(@"SELECT name
FROM sys.databases
WHERE source_database_id = DB_ID(@databaseName)
ORDER BY name", connection)
            {
                CommandTimeout = 0
            };

            command.Parameters.Add(new SqlParameter("@databaseName", SqlDbType.NVarChar, 128)
            {
                Value = databaseName
            });

            using var reader = command.ExecuteReader();
            var results = new System.Collections.Generic.List<string>();
            while (reader.Read())
            {
                results.Add(reader.GetString(0));
            }

            return results;
        }

        internal static void KillConnections(Server smoServer, string databaseName)
        {
            // Returns quietly when the database is absent; otherwise SMO ends the sessions on it
            // and the thread waits two seconds before returning.
            if (!smoServer.Databases.Contains(databaseName))
            {
                return;
            }

            smoServer.KillAllProcesses(databaseName);
            System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(2));
        }

        private static string BuildSnapshotFilePath(string snapshotDatabaseName, string sourcePhysicalFile, int index)
        {
            // GetDirectoryName returns null for a root path, which becomes empty so that
            // Path.Combine yields just the file name. Index 0 gets S.snapshot and index 1 gets
            // S_2.snapshot, because the suffix is index + 1.
            var directory = Path.GetDirectoryName(sourcePhysicalFile) ?? string.Empty;
            var fileName = index == 0
                ? $"{snapshotDatabaseName}.snapshot"
                : $"{snapshotDatabaseName}_{index + 1}.snapshot";

            return Path.Combine(directory, fileName);
        }
    }
}
