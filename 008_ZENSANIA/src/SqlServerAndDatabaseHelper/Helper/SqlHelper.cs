/*
 * Controls a SQL Server instance through SMO and through raw T-SQL. It attaches and drops
 * databases, creates logins and hands database ownership to them, and turns foreign keys on or
 * off. It also runs Windows shell commands on the server through xp_cmdshell to create or remove
 * folders and to map a network share to a fixed drive letter. Most operations come in two
 * overloads: one builds a fresh SMO Server from a SqlConnection's connection string, the other
 * takes an existing Server or Database. Shell-based helpers first call EnableXpShellIfNecessary,
 * then pass a generated script to ExecuteSqlQuery, which judges success from the text the server
 * prints.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.FileManagementHelper.DirClasses;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace SqlServerAndDatabaseHelper.Helper
{
    public static class SqlHelper
    {
        /// <summary>
        /// Drive letter used on the server machine for the share mapping. MapNetworkDrive and
        /// UnMapNetworkDrive both act on this same letter.
        /// </summary>
        public static readonly string TempSqlServerDrive = "T:";

        /// <summary>
        /// <para>
        /// Lists
        /// <code>
        /// [
        ///     ".bak",
        ///     ".dat"
        /// ]
        /// </code>
        /// </para>
        /// </summary>
        public static string[] DefaultBackupExtensions => new string[] { ".bak", ".dat" };

        /// <summary>
        /// <para>
        /// Attaches the given database, using the given connection and with the given database name at the specified file location
        /// </para>
        /// <para>
        /// To work, the external database needs to be copied locally <seealso cref="FileHelper.CopyFolderToPath(DirectoryInfo, DirectoryInfo)"/>
        /// </para>
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="databaseName"></param>
        /// <param name="mdfPath"></param>
        /// <returns></returns>
        public static OperationResult AttachDatabaseWithoutLog(SqlConnection connection, string databaseName, string mdfPath)
        {
            // FOR ATTACH_FORCE_REBUILD_LOG attaches from the data file alone and has the server
            // create a new log, so no log file path is passed. The name goes inside brackets and
            // the path inside single quotes, each escaped by the helpers at the bottom; a name a]b
            // becomes [a]]b].
            var creationQuery = $"CREATE DATABASE [{EscapeIdentifier(databaseName)}] ON (FILENAME = '{EscapeSqlLiteral(mdfPath)}') FOR ATTACH_FORCE_REBUILD_LOG";
            var result = ExecuteSqlQuery(connection, creationQuery);
            return result;
        }

        public static bool CheckIfServerIsLocalhost(SqlConnection sqlConnection)
        {
            if (sqlConnection.DataSource == null)
                return false;

            // DataSource is compared, ignoring case, with the machine name, localhost and
            // 127.0.0.1. The last test asks whether the text of the machine's first IPv4 address
            // contains the data source. A data source with an instance or port suffix, such as
            // localhost\SQLEXPRESS or localhost,1433, passes none of these tests and returns
            // false.
            return sqlConnection.DataSource.ToLower() == Environment.MachineName.ToLower()
                   || sqlConnection.DataSource.ToLower() == "localhost"
                   || sqlConnection.DataSource.ToLower() == "127.0.0.1"
                   || GetLocalIPAddress()?.Contains(sqlConnection.DataSource.ToLower()) == true;
        }

        public static OperationResult CheckIfUserExists(SqlConnection sqlConnection, string userName, out bool userExists)
        {
            try
            {
                // SMO gets its own SqlConnection built from the connection string, so the caller's
                // connection object is not the one SMO opens. Logins holds server logins, not
                // database users.
                var server = new Server(new ServerConnection(new SqlConnection(sqlConnection.ConnectionString)));
                userExists = server.Logins.Contains(userName);
                return new OperationResult();
            }
            catch (Exception ex)
            {
                // The out parameter must be assigned on every path, so the failure path reports
                // false along with the exception.
                userExists = false;
                return new OperationResult(ex);
            }
        }

        public static OperationResult CreateFolder(SqlConnection connection, string folderPath)
        {
            var enableXPShellResult = EnableXpShellIfNecessary(connection);
            if (!enableXPShellResult.Successful)
                return enableXPShellResult;

            // Double quotes are removed so the path fits inside the shell's double quotes. Single
            // quotes are doubled because the whole command sits inside a T-SQL string literal;
            // C:\My 'Data' becomes C:\My ''Data''.
            var escapedPath = EscapeShellArgument(folderPath);
            // When the path is missing, DIR /B ends with a nonzero exit code, so xp_cmdshell
            // returns 1 and MD runs. When the folder exists, the return is 0 and nothing is
            // created. NO_OUTPUT drops the listing rows, so ExecuteSqlQuery sees only what MD
            // prints.
            var creationQuery = $"DECLARE @output INT\r\n" +
                                $"EXEC @output = XP_CMDSHELL 'DIR \"{escapedPath}\" /B', NO_OUTPUT\r\n" +
                                $"IF @output = 1\r\n" +
                                $"EXEC xp_cmdshell 'MD \"{escapedPath}\"'";

            var result = ExecuteSqlQuery(connection, creationQuery);

            return result;
        }

        /// <summary>
        /// Uses the same existence check as the connection overload, but runs the batch through the
        /// given Database with ExecuteNonQuery. Shell output is therefore not examined: Ok is
        /// returned whenever no exception is thrown, and exceptions are not caught here.
        /// </summary>
        public static OperationResult CreateFolder(Server server, Database database, string folderPath)
        {
            var enableXPShellResult = EnableXpShellIfNecessary(server);
            if (!enableXPShellResult.Successful)
                return enableXPShellResult;

            var escapedPath = EscapeShellArgument(folderPath);
            var creationQuery = $"DECLARE @output INT\r\n" +
                                $"EXEC @output = XP_CMDSHELL 'DIR \"{escapedPath}\" /B', NO_OUTPUT\r\n" +
                                $"IF @output = 1\r\n" +
                                $"EXEC xp_cmdshell 'MD \"{escapedPath}\"'";
            
            database.ExecuteNonQuery(creationQuery);

            return new Ok();
        }

        public static OperationResult CreateUserOnServer(SqlConnection sqlConnection, string userName, string password, bool overWriteExisting = false, Action<LogEntry> onLog = null)
        {
            try
            {
                onLog.Log(LogEntry.LogType.Headline, "Connecting to Server and Database");
                var server = new Server(new ServerConnection(new SqlConnection(sqlConnection.ConnectionString)));

                // The lookup compares names with C# string equality. Any exception from here on is
                // caught below and returned as an error result.
                var login = server.Logins.OfType<Login>().SingleOrDefault(x => x.Name == userName);

                if (login != null)
                {
                    if (overWriteExisting == false)
                        return new OperationResult(false, $"User already exists, and overwrite is noch activated");

                    onLog.Log(LogEntry.LogType.Info, "Removing extisting user");
                    // Only reached when overWriteExisting is true. The existing login is disabled,
                    // then dropped, before a new one is created under the same name.
                    login.Disable();
                    login.Drop();
                }

                onLog.Log(LogEntry.LogType.Info, "Creating database user");
                // Creates a SQL Server authentication login with password policy and expiration
                // turned off, so the password is not checked against the Windows policy and never
                // expires.
                login = new Login(server, userName)
                {
                    PasswordPolicyEnforced = false,
                    PasswordExpirationEnabled = false,
                    LoginType = LoginType.SqlLogin
                };

                login.Create(password);

                login.Enable();
                return new OperationResult();
            }
            catch (Exception ex)
            {
                return new OperationResult(ex);
            }
        }

        /// <summary>
        /// Deletes the given database, if the database exists
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        public static OperationResult DeleteDatabaseIfExist(SqlConnection connection, string databaseName)
        {
            try
            {
                // A separate SMO connection is opened from the connection string. It is
                // disconnected after the Server overload returns, which itself returns errors as
                // results rather than throwing them.
                var serverConnection = new ServerConnection(new SqlConnection(connection.ConnectionString));
                var server = new Server(serverConnection);

                var result = DeleteDatabaseIfExist(server, databaseName);

                serverConnection.Disconnect();

                return result;
            }
            catch (Exception ex)
            {
                return new Error(ex);
            }
        }

        /// <summary>
        /// Deletes the given database, if the database exists
        /// </summary>
        /// <param name="server"></param>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        public static OperationResult DeleteDatabaseIfExist(Server server, string databaseName)
        {
            try
            {
                // A missing database counts as success, so callers can call this unconditionally
                // before attaching or restoring.
                if (server.Databases.Contains(databaseName) == false)
                    return new Ok($"Database does not exist and does not need to be deleted");

                // Sessions using the database are killed first, so open connections do not block
                // the drop done by KillDatabase.
                server.KillAllProcesses(databaseName);
                server.KillDatabase(databaseName);

                return new OperationResult();
            }
            catch (Exception ex)
            {
                return new Error(ex);
            }
        }

        public static OperationResult DeleteFolder(SqlConnection connection, string folderPath)
        {
            var enableXPShellResult = EnableXpShellIfNecessary(connection);
            if (!enableXPShellResult.Successful)
                return enableXPShellResult;

            var escapedPath = EscapeShellArgument(folderPath);
            // Mirrors CreateFolder: exit code 0 from DIR means the path exists, and only then does
            // RMDIR run. Without the /S switch, RMDIR removes only an empty folder. Its printed
            // output goes to ExecuteSqlQuery for judging.
            var creationQuery = $"DECLARE @output INT\r\n" +
                                $"EXEC @output = XP_CMDSHELL 'DIR \"{escapedPath}\" /B', NO_OUTPUT\r\n" +
                                $"IF @output = 0\r\n" +
                                $"EXEC xp_cmdshell 'RMDIR \"{escapedPath}\"'";

            var result = ExecuteSqlQuery(connection, creationQuery);

            return result;
        }

        /// <summary>
        /// <para>
        /// Disables foreign keys on the database
        /// </para>
        /// <para>
        /// Does not work as sp_MSforeachtable lacks
        /// </para>
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        public static OperationResult DisableForeignKeys(SqlConnection sqlConnection, string databaseName)
        {
            // sp_MSforeachtable runs the statement once per table, putting that table's name in
            // place of ?. USE and EXEC form one batch, so the EXEC runs inside the named database.
            var creationQuery = $"USE [{EscapeIdentifier(databaseName)}] EXEC sp_MSforeachtable \"ALTER TABLE ? NOCHECK CONSTRAINT all\"";
            return ExecuteSqlQuery(sqlConnection, creationQuery);
        }

        /// <summary>
        /// Walks every table of the SMO Database and disables its foreign keys one at a time. If an
        /// exception occurs partway, keys already altered stay disabled, and the exception is
        /// returned as an Error.
        /// </summary>
        public static Result DisableForeignKeys(Database database)
        {
            try
            {
                // Each IsEnabled change is sent to the server by the foreign key's Alter call.
                foreach (Table? table in database.Tables)
                {
                    foreach (ForeignKey? foreignKey in table.ForeignKeys)
                    {
                        foreignKey.IsEnabled = false;
                        foreignKey.Alter();
                    }
                }
                return new Result();
            }
            catch (Exception ex)
            {
                return new Error(ex);
            }
        }

        /// <summary>
        /// <para>
        /// Enables foreign keys on the database
        /// </para>
        /// <para>
        /// Does not work as sp_MSforeachtable lacks
        /// </para>
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        public static OperationResult EnableForeignKeys(SqlConnection sqlConnection, string databaseName)
        {
            // WITH CHECK CHECK re-validates the existing rows while turning the constraints back
            // on, so rows that break a key make the statement fail.
            var creationQuery = $"USE [{EscapeIdentifier(databaseName)}] exec sp_MSforeachtable \"ALTER TABLE ? WITH CHECK CHECK CONSTRAINT all\"";
            return ExecuteSqlQuery(sqlConnection, creationQuery);
        }

        /// <summary>
        /// Same walk as the SMO DisableForeignKeys, setting IsEnabled back to true and sending each
        /// change with Alter.
        /// </summary>
        public static OperationResult EnableForeignKeys(Database database)
        {
            try
            {
                foreach (Table? table in database.Tables)
                {
                    foreach (ForeignKey? foreignKey in table.ForeignKeys)
                    {
                        foreignKey.IsEnabled = true;
                        foreignKey.Alter();
                    }
                }
                return new Result();
            }
            catch (Exception ex)
            {
                return new Error(ex);
            }
        }

        /// <summary>
        /// Enables XP_CMDSHELL, so we can move files around
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public static OperationResult EnableXpShellIfNecessary(SqlConnection connection)
        {
            // Builds a short-lived SMO connection, hands it to the Server overload and disconnects
            // before returning that overload's result.
            var server = new Server(new ServerConnection(new SqlConnection(connection.ConnectionString)));
            var result = EnableXpShellIfNecessary(server);
            server.ConnectionContext.Disconnect();
            return result;
        }

        /// <summary>
        /// Enables XP_CMDSHELL, so we can move files around
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        public static OperationResult EnableXpShellIfNecessary(Server server)
        {
            // xp_cmdshell is an advanced option, so advanced options are shown first; each change
            // is applied with Alter. A failure while applying is returned as a failed result.
            try
            {
                // When xp_cmdshell is already on, nothing is changed and Show Advanced Options is
                // left as it is.
                if (server.Configuration.XPCmdShellEnabled.ConfigValue == 0)
                {
                    if (server.Configuration.ShowAdvancedOptions.ConfigValue == 0)
                    {
                        server.Configuration.ShowAdvancedOptions.ConfigValue = 1;
                        server.Configuration.Alter();
                    }
                    server.Configuration.XPCmdShellEnabled.ConfigValue = 1;
                    server.Configuration.Alter();
                }
            }
            catch (Exception ex)
            {
                return new OperationResult(ex);
            }

            return new OperationResult();
        }

        /// <summary>
        /// Runs the script and collects, from every batch, the first column of each row of the
        /// first result set into DetailedMessage, after a line made of operationName and a colon. A
        /// null operationName leaves only ":\n". If the caller's connection is closed, a temporary
        /// copy is opened and the caller's stays closed; an open connection is used as is.
        /// </summary>
        public static OperationResult ExecuteSqlQuery(SqlConnection connection, string script, string operationName = null)
        {
            try
            {
                SqlConnection tmpConnection = null;

                var result = new OperationResult { DetailedMessage = operationName + ":\n" };

                //open connection
                if (connection.State == ConnectionState.Closed)
                {
                    tmpConnection = new SqlConnection(connection.ConnectionString);
                    tmpConnection.Open();
                }


                // Batches are split only on the exact text GO followed by a line feed. A script
                // with CRLF line ends and no GO, such as the CreateFolder ones, runs as one batch.
                foreach (var sqlScript in script.Split(new string[] { "GO\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    using (SqlCommand cmd = new SqlCommand(sqlScript, (tmpConnection ?? connection)))
                    {
                        // Only the first result set of each batch is read. For xp_cmdshell these
                        // are the output rows; null rows turn into empty strings and are skipped.
                        var reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            var val = reader[0].ToString();
                            if (!string.IsNullOrWhiteSpace(val))
                                result.DetailedMessage += val + "\n";
                        }
                        reader.Close();
                    }
                }

                string[] errors = { "Error", "Fehler" };
                // Success is inferred from the collected first-column text: it fails when any
                // output line starts with "Error" or "Fehler" (ignoring case) or the text contains
                // "Systemfehler" anywhere. The operationName and ":\n" prefix is skipped for the
                // line test.
                var outputLines = result.DetailedMessage.Substring((operationName + ":\n").Length).Split('\n');
                // Example: an output line "Fehler beim Zugriff" fails the result. "Kein Fehler"
                // passes the line test, but "Systemfehler 5" fails through the Contains test,
                // which is case-sensitive.
                result.Successful = errors.Any(x => outputLines.Any(l => l.ToLower().StartsWith(x.ToLower()))) == false
                                        && result.DetailedMessage?.Contains("Systemfehler") != true;


                tmpConnection?.Close();

                return result;
            }
            catch (Exception ex)
            {
                // Any exception, including a SQL error raised while a batch runs, becomes an error
                // result instead of propagating.
                return new OperationResult(ex);
            }
        }

        public static string GetServerDatabasesPath(SqlConnection con)
        {
            var serverConnection = new ServerConnection(new SqlConnection(con.ConnectionString));
            var server = new Server(serverConnection);
            // DefaultFile is read from the SMO Server as the server's default folder for new data
            // files. The separate connection is closed before the path is returned.
            var path = server.DefaultFile;
            serverConnection.Disconnect();

            return path;
        }

        /// <summary>
        /// <para>
        /// Mapping of network drives seems to be inconsistent.
        /// </para>
        /// <para>
        /// Create a folder instead, and only copy the network folder contents!
        /// </para>
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="path"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="onLog"></param>
        /// <returns></returns>
        public static OperationResult MapNetworkDrive(SqlConnection connection, string path, string userName, string password, Action<LogEntry> onLog = null)
        {
            // xp_cmdshell must be on for both the unmapping and the net use call that follow.
            EnableXpShellIfNecessary(connection);

            onLog.Log(LogEntry.LogType.Info, $"Disconnecting extisting network drive ({TempSqlServerDrive})");

            //first unmount the network drive
            var disconnectResult = UnMapNetworkDrive(connection);

            // UnMapNetworkDrive returns a failure only for a null connection, so this early return
            // is taken only in that case.
            if (!disconnectResult.Successful)
            {
                return disconnectResult;
            }

            var unc = path;
            // net use runs in the process that xp_cmdshell starts on the server machine, so the
            // mapping is made there, not on the client. Example: path \\srv\share with user u and
            // password p gives EXEC XP_CMDSHELL 'net use T: "\\srv\share" /user:"u" "p"'.
            var scriptToExecute = $"EXEC XP_CMDSHELL 'net use {TempSqlServerDrive} \"{EscapeShellArgument(unc.RemoveTrailingSlashes())}\"";

            // Credentials are added only when a user name is given. A null password then becomes
            // an empty quoted argument.
            if (!string.IsNullOrWhiteSpace(userName))
                scriptToExecute += $" /user:\"{EscapeShellArgument(userName)}\" \"{EscapeShellArgument(password)}\"";

            // Closes the single-quoted T-SQL literal that was opened after XP_CMDSHELL.
            scriptToExecute += $"'";

            onLog.Log(LogEntry.LogType.Info, $"Mapping ({unc}) to network drive ({TempSqlServerDrive})");
            
            // The operation name heads the collected net use output, and ExecuteSqlQuery decides
            // success from that text.
            var result = ExecuteSqlQuery(connection, scriptToExecute, $"Mapping network drive ({unc})");

            return result;
        }

        /// <summary>
        /// Sets the given user as owner for the given database
        /// and optionally set for all its objects
        /// </summary>
        /// <param name="sqlConnection"></param>
        /// <param name="databaseName"></param>
        /// <param name="userName"></param>
        /// <param name="setForAllObjects"></param>
        /// <param name="onLog"></param>
        /// <param name="onProgress"></param>
        /// <returns></returns>
        public static OperationResult SetOwnerForDatabase(SqlConnection sqlConnection, string databaseName, string userName, bool setForAllObjects = false, Action<LogEntry> onLog = null, Action<int> onProgress = null)
        {
            try
            {
                var actionDescription = $"Setting User {userName} as Owner on Database {databaseName}";
                if (setForAllObjects)
                {
                    actionDescription += " and all Objects within";
                }
                onLog.Log(LogEntry.LogType.Headline, actionDescription);

                onLog.Log(LogEntry.LogType.Info, "Connecting to Server and Database");

                var server = new Server(new ServerConnection(new SqlConnection(sqlConnection.ConnectionString)));

                // The database name must match exactly. If the database is missing, a failed
                // result is returned before anything is changed.
                var stagingDatabase = server.Databases.OfType<Database>().FirstOrDefault(d=>d.Name == databaseName);

                if (stagingDatabase == null)
                {
                    return new OperationResult(false, $"Database {databaseName} does not exist");
                }

                onLog.Log(LogEntry.LogType.Info, $"Searching for user {userName}");

                var portalUser = server.Logins.OfType<Login>().SingleOrDefault(x => x.Name == userName);

                if (portalUser == null)
                {
                    return new OperationResult(false, $"User {userName} does not exist");
                }
                
                if (setForAllObjects)
                {
                    // The total counts every table, every stored procedure including system ones,
                    // every assembly and every certificate. When all four counts are zero, no loop
                    // body runs, so the division below never happens with a zero total.
                    var totalAmountOfObjects = stagingDatabase.Tables.Count +
                                               stagingDatabase.StoredProcedures.Count +
                                               stagingDatabase.Assemblies.Count +
                                               stagingDatabase.Certificates.Count;
                    onLog.Log(LogEntry.LogType.Headline, $"Assigning Tables to \"dbo\"");
                    double processedObjects = 0;
                    foreach (Table? table in stagingDatabase.Tables)
                    {
                        // Each table's owner becomes dbo, not the target login, and Alter sends
                        // the change at once.
                        table.Owner = "dbo";
                        table.Alter();
                        if (onProgress != null)
                        {
                            // Progress is reported before the counter is incremented, so values
                            // run from 0 up to just under 100. With 8 objects, the second reports
                            // 1/8*100 = 12.5, which Convert.ToInt32 rounds to the even 12.
                            onProgress(Convert.ToInt32(processedObjects / totalAmountOfObjects * 100));
                        }
                        onLog.Log(LogEntry.LogType.Info, $"Processing table {table.Name}");
                        processedObjects++;
                    }

                    onLog.Log(LogEntry.LogType.Headline, $"Assigning StoredProcedures to \"dbo\"");
                    foreach (StoredProcedure? spproc in stagingDatabase.StoredProcedures)
                    {
                        // System procedures keep their owner but are still counted, so progress
                        // stays in step with the total.
                        if (spproc.IsSystemObject)
                        {
                            if (onProgress != null)
                            {
                                onProgress(Convert.ToInt32(processedObjects / totalAmountOfObjects * 100));
                            }
                            processedObjects++;
                            continue;
                        }
                        spproc.Owner = "dbo";
                        spproc.Alter();
                        if (onProgress != null)
                        {
                            onProgress(Convert.ToInt32(processedObjects / totalAmountOfObjects * 100));
                        }
                        onLog.Log(LogEntry.LogType.Info, $"Processing stored procedure {spproc.Name}");
                        processedObjects++;
                    }

                    onLog.Log(LogEntry.LogType.Info, $"Assigning Assemblies to \"dbo\"");
                    foreach (SqlAssembly? assembly in stagingDatabase.Assemblies)
                    {
                        assembly.Owner = "dbo";
                        assembly.Alter();
                        if (onProgress != null)
                        {
                            onProgress(Convert.ToInt32(processedObjects / totalAmountOfObjects * 100));
                        }
                        onLog.Log(LogEntry.LogType.Info, $"Processing assembly {assembly.Name}");
                        processedObjects++;
                    }

                    onLog.Log(LogEntry.LogType.Info, $"Assigning Certificates to \"dbo\"");
                    foreach (Certificate? certificate in stagingDatabase.Certificates)
                    {
                        certificate.Owner = "dbo";
                        certificate.Alter();
                        if (onProgress != null)
                        {
                            onProgress(Convert.ToInt32(processedObjects / totalAmountOfObjects * 100));
                        }
                        onLog.Log(LogEntry.LogType.Info, $"Processing certificate {certificate.Name}");
                        processedObjects++;
                    }
                }

                // A login that already has a user in this database is dropped first, because SQL
                // Server will not make a login the owner while it is mapped to a user there.
                // Refresh reloads the user collection after the drop.
                if (stagingDatabase.Users.Contains(portalUser.Name))
                {
                    onLog.Log(LogEntry.LogType.Info, $"Removing existing user {portalUser.Name} from database");
                    stagingDatabase.Users[portalUser.Name].Drop();
                    stagingDatabase.Alter();
                    stagingDatabase.Refresh();
                }

                // Checks which login stands behind dbo. When it is not the target login, a user
                // mapped to that login is created.
                if (stagingDatabase.Users["dbo"].Login != portalUser.Name)
                {
                    onLog.Log(LogEntry.LogType.Info, $"Assigning Database {stagingDatabase.Name} to user {portalUser.Name}");
                    var newUser = new User(stagingDatabase, portalUser.Name)
                    {
                        Login = portalUser.Name,
                        UserType = UserType.SqlLogin
                    };

                    newUser.Create();
                    stagingDatabase.Alter();
                }

                onLog.Log(LogEntry.LogType.Info, $"Setting User {portalUser.Name} as database owner");
                // SetOwner's second argument lets SMO override a user already mapped to the login.
                // Alter then applies the owner change to the database.
                stagingDatabase.SetOwner(portalUser.Name, true);
                stagingDatabase.Alter();

                return new OperationResult();
            }
            catch (Exception ex)
            {
                return new OperationResult(ex);
            }
        }

        /// <summary>
        /// Disconnects the newtork drive belonging to
        /// <see cref="TempSqlServerDrive"/>
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public static OperationResult UnMapNetworkDrive(SqlConnection connection)
        {
            // A null connection is rejected before any server call. Otherwise success is returned
            // whatever net use prints, so a drive that was not mapped does not count as an error.
            if (connection == null)
                return new OperationResult(false, $"SQL Connection was null");

            EnableXpShellIfNecessary(connection);
            // net use with /delete removes the server-side mapping of the fixed drive letter.
            ExecuteSqlQuery(connection, $"EXEC XP_CMDSHELL 'net use {TempSqlServerDrive} /delete'", "Unmapping network drive");

            return new OperationResult();
        }

        private static string GetLocalIPAddress()
        {
            // Resolves the local host name and returns the first IPv4 address as text, or null
            // when there is none. IPv6 addresses are skipped.
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// Doubles closing brackets so a name fits inside [ ]. Null stays null.
        /// </summary>
        private static string EscapeIdentifier(string value) => value?.Replace("]", "]]");

        /// <summary>
        /// Doubles single quotes so a value fits inside a T-SQL string literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value) => value?.Replace("'", "''");

        /// <summary>
        /// Removes double quotes, then doubles single quotes; a"b'c becomes ab''c, ready for a
        /// double-quoted shell argument inside a single-quoted T-SQL literal.
        /// </summary>
        private static string EscapeShellArgument(string value) => EscapeSqlLiteral(value?.Replace("\"", string.Empty));
    }
}
