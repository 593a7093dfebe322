/*
 * Builds SQL Server connections and runs administrative work through them: mapping and unmapping a
 * network share as drive T:, creating and removing folders through xp_cmdshell, reading the
 * server's default backup and data directories through SMO, querying disk space, and detaching a
 * database after recording its file layout. The command-running and disk-space methods close a
 * passed connection if it is open, reopen it, run their statements and close it again, so on
 * success the caller gets it back closed. Progress text and each non-blank output row go to the
 * SqlWorker runtime.
 */
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Smo.Agent;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using System;
using System.Collections.Generic;
using System.Data;
using DriveInfo = ZENSANIA.DatabaseManager.Contracts.Model.DriveInfo;
using DatabaseFile = ZENSANIA.DatabaseManager.Contracts.Model.Tasks.DatabaseFile;

namespace ZENSANIA.DatabaseManager.SqlWorker.Helper
{
    public class SqlHelper
    {
        /// <summary>
        /// Returns an unopened connection. With isLeegoString set, the string enables MARS,
        /// persists security info, trusts the server certificate and uses fixed long timeouts, and
        /// commandTimeout is ignored. A blank database leaves InitialCatalog unset, so the login's
        /// default database is used.
        /// </summary>
        public SqlConnection BuildSqlConnection(SQLServerConnection connection, string database = null, bool isLeegoString = false, int? commandTimeout = null)
        {
            var builder = new SqlConnectionStringBuilder
            {
                Encrypt = false,
            };

            if (!string.IsNullOrWhiteSpace(database))
            {
                builder.InitialCatalog = database;
            }

            if (isLeegoString)
            {
                builder.MultipleActiveResultSets = true;
                builder.PersistSecurityInfo = true;
                builder.Encrypt = false;
                builder.TrustServerCertificate = true;
            }

            // The timeout bounds both connecting and each command run on the connection.
            if (commandTimeout != null && !isLeegoString)
            {
                builder.ConnectTimeout = commandTimeout.Value;
                builder.CommandTimeout = commandTimeout.Value;
            }

            builder.IntegratedSecurity = connection.IntegratedSecurity;
            builder.DataSource = connection.ServerAdress;

            // A SQL login is used only when integrated security is off; otherwise any stored
            // username and password are left out of the string.
            if (!connection.IntegratedSecurity)
            {
                builder.UserID = connection.SqlUsername;
                builder.Password = connection.SqlPassword;
            }

            if (isLeegoString)
            {
                // Both values are in seconds, so 43200 allows twelve hours.
                builder.ConnectTimeout = builder.LoadBalanceTimeout = 43200;
            }

            // Rewrites the spaced keyword forms the builder emits into their unspaced forms, for
            // example "Multiple Active Result Sets=True" becomes "MultipleActiveResultSets=True".
            var conString = builder.ConnectionString.Replace("Multiple Active Result Sets", "MultipleActiveResultSets").Replace("Trust Server Certificate", "TrustServerCertificate");

            return new SqlConnection(conString);
        }

        /// <summary>
        /// Removes double quotes so a value cannot end its quoted shell argument, and doubles
        /// single quotes so it stays inside the T-SQL string literal. For example, a password of
        /// p'w becomes p''w.
        /// </summary>
        private static string EscapeShellArgument(string value)
        {
            return (value ?? string.Empty).Replace("\"", string.Empty).Replace("'", "''");
        }

        public void MapNetworkDrive(SqlConnection connection, DestinationPath destinationPath)
        {
            string unmapString = $"EXEC XP_CMDSHELL 'net use T: /delete'";
            string mapString = $"EXEC XP_CMDSHELL 'net use T: \"{EscapeShellArgument(destinationPath.FilePath.RemoveTrailingSlashes())}\"";

            ZENSANIA.SqlServerAndDatabaseHelper.Helper.SqlHelper.EnableXpShellIfNecessary(connection);
            SqlWorker.SetNewStatus("Connecting network share");

            // Credentials are appended only when both username and password are non-blank;
            // otherwise the share is mapped as the SQL Server service account.
            if (!string.IsNullOrWhiteSpace(destinationPath.WindowsUsername) && !string.IsNullOrWhiteSpace(destinationPath.WindowsPassword))
            {
                mapString += $" /user:\"{EscapeShellArgument(destinationPath.WindowsUsername)}\" \"{EscapeShellArgument(destinationPath.WindowsPassword)}\"";
            }

            // Closes the T-SQL string literal opened after XP_CMDSHELL.
            mapString += "'";

            // The "query" text is only a placeholder; CommandText is set before each execution.
            SqlCommand command = new SqlCommand("query", connection);
            connection.InfoMessage += new SqlInfoMessageEventHandler((sender, args) => { });
            if (connection.State == ConnectionState.Open)
            {
                connection.Close();
            }

            connection.Open();

            // The two statements run in order on one open connection; each reader is closed before
            // the next command runs, since MARS is not required here.
            foreach (var query in new string[] { unmapString, mapString })
            {
                command.CommandText = query;

                var response = command.ExecuteReader();

                while (response.Read())
                {
                    // xp_cmdshell returns one row per output line, with NULL for empty lines;
                    // DBNull.ToString() yields an empty string, so those rows are skipped by the
                    // check below.
                    var responseString = response[0].ToString();
                    if (!string.IsNullOrWhiteSpace(responseString))
                    {
                        SqlWorker.WriteLogLine(responseString);
                    }
                }

                response.Close();
            }
            connection.Close();
        }

        /// <summary>
        /// Removes the T: mapping created by MapNetworkDrive. Unlike mapping, it does not enable
        /// xp_cmdshell first.
        /// </summary>
        public void UnmapNetworkDrive(SqlConnection connection)
        {
            string unmapString = $"EXEC XP_CMDSHELL 'net use T: /delete'";

            SqlWorker.SetNewStatus("Disconnecting network share");

            SqlCommand command = new SqlCommand("query", connection);
            if (connection.State == ConnectionState.Open)
            {
                connection.Close();
            }

            connection.Open();

            foreach (var query in new string[] { unmapString })
            {
                command.CommandText = query;

                var response = command.ExecuteReader();

                while (response.Read())
                {
                    var responseString = response[0].ToString();
                    if (!string.IsNullOrWhiteSpace(responseString))
                    {
                        SqlWorker.WriteLogLine(responseString);
                    }
                }

                response.Close();
            }
            connection.Close();
        }

        /// <summary>
        /// Creates the folder on the server's file system through the shell MD command, so the path
        /// is resolved on the SQL Server machine, including a mapped T: drive.
        /// </summary>
        public void CreateFolder(SqlConnection connection, string folderPath)
        {
            string folderString = $"EXEC xp_cmdshell 'MD \"{EscapeShellArgument(folderPath)}\"'";

            SqlWorker.SetNewStatus("Creating destination folder");

            SqlCommand command = new SqlCommand("query", connection);
            if (connection.State == ConnectionState.Open)
            {
                connection.Close();
            }

            connection.Open();

            foreach (var query in new string[] { folderString })
            {
                command.CommandText = query;

                var response = command.ExecuteReader();

                while (response.Read())
                {
                    var responseString = response[0].ToString();
                    if (!string.IsNullOrWhiteSpace(responseString))
                    {
                        SqlWorker.WriteLogLine(responseString);
                    }
                }

                response.Close();
            }
            connection.Close();
        }

        /// <summary>
        /// Removes the folder through RMDIR without /S, so only an empty folder is removed; shell
        /// errors arrive as output rows and are logged, not thrown.
        /// </summary>
        public void DeleteFolder(SqlConnection connection, string folderPath)
        {
            string folderString = $"EXEC xp_cmdshell 'RMDIR  \"{EscapeShellArgument(folderPath)}\"'";

            SqlWorker.SetNewStatus("Removing folder " + folderPath);

            SqlCommand command = new SqlCommand("query", connection);
            if (connection.State == ConnectionState.Open)
            {
                connection.Close();
            }

            connection.Open();

            foreach (var query in new string[] { folderString })
            {
                command.CommandText = query;

                var response = command.ExecuteReader();

                while (response.Read())
                {
                    var responseString = response[0].ToString();
                    if (!string.IsNullOrWhiteSpace(responseString))
                    {
                        SqlWorker.WriteLogLine(responseString);
                    }
                }

                response.Close();
            }
            connection.Close();
        }

        /// <summary>
        /// Reads the instance's default backup directory through SMO on the given connection, then
        /// closes that connection.
        /// </summary>
        public string GetServerBackupPath(SqlConnection con)
        {
            var serverConnection = new ServerConnection(con);
            var server = new Server(serverConnection);

            var directory = server.BackupDirectory;
            con.Close();

            return directory;
        }

        /// <summary>
        /// Returns the instance's default data file directory, which DetacheDatabase also uses as
        /// the base for relative paths.
        /// </summary>
        public string GetServerDatabasesPath(SqlConnection con)
        {
            var serverConnection = new ServerConnection(con);
            var server = new Server(serverConnection);

            var directory = server.DefaultFile;
            con.Close();

            return directory;
        }

        /// <summary>
        /// Lists only volumes that hold at least one database file, with sizes in bytes. Any
        /// failure while reading falls back to xp_fixeddrives, which gives free space only.
        /// </summary>
        public List<DriveInfo> GetServerDiscsSpaces(SqlConnection connection)
        {
            ZENSANIA.SqlServerAndDatabaseHelper.Helper.SqlHelper.EnableXpShellIfNecessary(connection);

            // Integer division truncates to whole megabytes, so the bytes computed below lose
            // anything under 1 MB; for example 1,073,741,824 bytes become 1024 MB and back to
            // 1,073,741,824.
            var queryCommand =
                @"SELECT distinct(volume_mount_point),
                          total_bytes/1048576 as Size_in_MB,
                          available_bytes/1048576 as Free_in_MB
                        FROM sys.master_files AS f CROSS APPLY
                          sys.dm_os_volume_stats(f.database_id, f.file_id)
                        group by volume_mount_point, total_bytes/1048576,
                          available_bytes/1048576 order by 1";

            SqlCommand command = new SqlCommand("query", connection);
            connection.InfoMessage += new SqlInfoMessageEventHandler((sender, args) => { });
            if (connection.State == ConnectionState.Open)
            {
                connection.Close();
            }

            connection.Open();

            command.CommandText = queryCommand;

            try
            {
                var response = command.ExecuteReader();

                var list = new List<DriveInfo>();

                while (response.Read())
                {
                    var di = new DriveInfo
                    {
                        Driveletter = response[0].ToString(),
                        TotalDiscSpace = Convert.ToDouble(response[1]) * 1024 * 1024,
                        FreeDiscSpace = Convert.ToDouble(response[2]) * 1024 * 1024,
                    };
                    list.Add(di);
                }

                response.Close();
                connection.Close();

                return list;
            }
            catch (Exception)
            {
                // The fallback can take the connection while it is still open because it closes an
                // open connection before reopening it.
                return GetAllServerDiscsFreeSpaces(connection);
            }
        }

        /// <summary>
        /// xp_fixeddrives returns a drive letter and free megabytes per fixed drive, so
        /// TotalDiscSpace keeps its default value. For example, row ("C", 51200) becomes "C:\" with
        /// 53,687,091,200 free bytes.
        /// </summary>
        public List<DriveInfo> GetAllServerDiscsFreeSpaces(SqlConnection connection)
        {
            ZENSANIA.SqlServerAndDatabaseHelper.Helper.SqlHelper.EnableXpShellIfNecessary(connection);

            var queryCommand = "EXEC MASTER..xp_fixeddrives";

            SqlCommand command = new SqlCommand("query", connection);
            connection.InfoMessage += new SqlInfoMessageEventHandler((sender, args) => { });
            if (connection.State == ConnectionState.Open)
            {
                connection.Close();
            }

            connection.Open();

            command.CommandText = queryCommand;

            var response = command.ExecuteReader();

            var list = new List<DriveInfo>();

            while (response.Read())
            {
                var di = new DriveInfo
                {
                    Driveletter = $"{response[0]?.ToString()}:\\",
                    FreeDiscSpace = Convert.ToDouble(response[1]) * 1024 * 1024,
                };
                list.Add(di);
            }

            response.Close();
            connection.Close();

            return list;
        }

        /// <summary>
        /// Records the database's file layout before detaching, because after the detach the
        /// database is no longer in smoServer.Databases.
        /// </summary>
        public DetachedDatabase DetacheDatabase(Server smoServer, SqlDatabase sqlDatabase)
        {
            var database = smoServer.Databases[sqlDatabase.Name];
            var fileFullPath = database.PrimaryFilePath;
            var defaultPath = smoServer.DefaultFile;
            // Replace removes every occurrence of the default directory, not just a prefix. With
            // DefaultFile "D:\Data\" and primary path "D:\Data\Sales", the relative path is
            // "Sales"; a path outside that directory is kept unchanged.
            var dbRelativePath = fileFullPath.Replace(defaultPath, string.Empty);

            var detachedDb = new DetachedDatabase
            {
                Name = sqlDatabase.Name,
                DirectoryPath = dbRelativePath
            };

            foreach (FileGroup fileGroup in database.FileGroups)
            {
                foreach (DataFile dataFile in fileGroup.Files)
                {
                    detachedDb.Files.Add(new DatabaseFile
                    {
                        Filename = System.IO.Path.GetFileName(dataFile.FileName),
                        RelativePath = dataFile.FileName?.Replace(defaultPath, string.Empty),
                        Path = dataFile.FileName
                    });
                }
            }

            // Each log file overwrites LogFile, so with several log files only the last one
            // enumerated is kept.
            foreach (LogFile logFile in database.LogFiles)
            {
                detachedDb.LogFile = new DatabaseFile
                {
                    Filename = System.IO.Path.GetFileName(logFile.FileName),
                    RelativePath = logFile.FileName?.Replace(defaultPath, string.Empty),
                    Path = logFile.FileName
                };
            }

            // Ends every session on the database, since a detach fails while it is in use; the
            // false argument skips updating statistics before detaching.
            smoServer.KillAllProcesses(sqlDatabase.Name);
            smoServer.DetachDatabase(sqlDatabase.Name, false);

            return detachedDb;
        }

        /// <summary>
        /// Defaults to a shared instance, so the status and log calls above have a target even when
        /// no runtime is assigned.
        /// </summary>
        public ITaskRuntime SqlWorker { get; set; } = NullTaskRuntime.Instance;
    }
}
