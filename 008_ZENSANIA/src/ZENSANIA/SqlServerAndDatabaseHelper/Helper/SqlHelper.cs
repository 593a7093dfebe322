/*
 * Runs administrative work on a SQL Server instance in two ways: T-SQL batches sent over a
 * SqlConnection by ExecuteSqlQuery, and SMO Server and Database objects. Work on the server host's
 * file system (folders and the T: network drive) goes through xp_cmdshell, so those methods first
 * call EnableXpShellIfNecessary, which may switch on advanced options and xp_cmdshell for the
 * whole server. Most SqlConnection overloads build a new SqlConnection from the caller's
 * connection string for SMO and leave the caller's object alone. ExecuteSqlQuery reuses the
 * caller's connection when it is already open. Values placed into scripts pass through the private
 * escape helpers.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.FileManagementHelper;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace ZENSANIA.SqlServerAndDatabaseHelper.Helper;

public static class SqlHelper
{
    /// <summary>
    /// Drive letter that MapNetworkDrive maps on the SQL Server host and UnMapNetworkDrive removes;
    /// MapNetworkDrive clears it first, so a new mapping replaces the previous one.
    /// </summary>
    public static readonly string TempSqlServerDrive = "T:";

    /// <summary>
    /// The expression body builds a new array on each read, so a caller that changes the returned
    /// array does not affect later readers.
    /// </summary>
    public static string[] DefaultBackupExtensions => [".bak", ".dat"];

    /// <summary>
    /// Only the data file is named, so the attach relies on the FOR ATTACH_FORCE_REBUILD_LOG clause
    /// to rebuild the log. The name is bracket-quoted with ] doubled, so a name like a]b becomes
    /// [a]]b], and the path has ' doubled inside its literal.
    /// </summary>
    public static OperationResult AttachDatabaseWithoutLog(SqlConnection connection, string databaseName, string mdfPath)
    {
        var script = $"CREATE DATABASE [{EscapeSqlIdentifier(databaseName)}] ON " +
                     $"(FILENAME = '{EscapeSqlLiteral(mdfPath)}') " +
                     $"FOR ATTACH_FORCE_REBUILD_LOG";

        return ExecuteSqlQuery(connection, script);
    }

    /// <summary>
    ///     Returns <see langword="true" /> when the SQL connection targets the current host.
    /// </summary>
    public static bool CheckIfServerIsLocalhost(SqlConnection sqlConnection)
    {
        // Reduces DataSource to a bare host name before comparing it. Example:
        // "tcp:MYHOST\SQLEXPRESS,1433" loses the "tcp:" prefix, then everything from the backslash
        // on, then the port after the comma, which leaves "MYHOST". A null connection or a blank
        // DataSource gives false.
        var dataSource = sqlConnection?.DataSource;
        if (string.IsNullOrWhiteSpace(dataSource))
            return false;

        var serverName = dataSource.Trim();
        if (serverName.StartsWith("tcp:", StringComparison.InvariantCultureIgnoreCase))
            serverName = serverName.Substring(4);

        serverName = serverName.Split('\\')[0];
        serverName = serverName.Split(',', ':')[0].Trim();

        if (string.IsNullOrWhiteSpace(serverName))
            return false;

        if (string.Equals(serverName, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase))
            return true;

        var normalized = serverName.ToLowerInvariant();
        if (normalized is "localhost" or "127.0.0.1")
            return true;

        // Last check compares the name with the first IPv4 address that DNS gives for this
        // machine; when there is none, GetLocalIPAddress returns null and the result is false.
        return GetLocalIPAddress()?.Contains(normalized) == true;
    }

    /// <summary>
    /// Looks at server-level logins, not at users inside a database. On any exception userExists is
    /// set to false and the exception is wrapped in the result, so callers must check the result
    /// before trusting the flag.
    /// </summary>
    public static OperationResult CheckIfUserExists(SqlConnection sqlConnection, string userName,
        out bool userExists)
    {
        try
        {
            var opSqlConnection = new SqlConnection(sqlConnection.ConnectionString);
            var sqlserver = new Server(new ServerConnection(opSqlConnection));
            userExists = sqlserver.Logins.Contains(userName);
            return new OperationResult();
        }
        catch (Exception exception)
        {
            userExists = false;
            return new OperationResult(exception);
        }
    }

    public static OperationResult CreateFolder(this SqlConnection connection, string folderPath)
    {
        var operationResult = EnableXpShellIfNecessary(connection);
        if (!operationResult.Successful)
            return operationResult;

        var safeFolderPath = EscapeShellArgument(folderPath);
        var script = $"DECLARE @output INT\r\n" +
                     $"EXEC @output = XP_CMDSHELL 'DIR \"{safeFolderPath}\" /B', NO_OUTPUT\r\n" +
                     $"IF @output = 1\r\n" +
                     $"EXEC xp_cmdshell 'MD \"{safeFolderPath}\"'";


        return ExecuteSqlQuery(connection, script);
    }

    /// <summary>
    /// Runs the same script as the SqlConnection overload through database.ExecuteNonQuery, so the
    /// MD output is not examined and Ok is returned whenever no exception is thrown; exceptions
    /// from the query are not caught here.
    /// </summary>
    public static OperationResult
        CreateFolder(Server server, Database database,
            string folderPath)
    {
        var operationResult = EnableXpShellIfNecessary(server);
        if (!operationResult.Successful)
            return operationResult;

        var safeFolderPath = EscapeShellArgument(folderPath);
        var script = $"DECLARE @output INT\r\n" +
                     $"EXEC @output = XP_CMDSHELL 'DIR \"{safeFolderPath}\" /B', NO_OUTPUT\r\n" +
                     $"IF @output = 1\r\n" +
                     $"EXEC xp_cmdshell 'MD \"{safeFolderPath}\"'";

        database.ExecuteNonQuery(script);
        return new Ok();
    }

    /// <summary>
    /// With overWriteExisting false, an existing login with exactly this name (case-sensitive ==)
    /// ends the call with a failed result. With true, the old login is disabled and dropped before
    /// it is re-created, so its server-level grants and role memberships go with it.
    /// </summary>
    public static OperationResult
        CreateUserOnServer(SqlConnection sqlConnection, string userName, string password,
            bool overWriteExisting = false, Action<LogEntry> onLog = null)
    {
        try
        {
            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, "Connecting to Server and Database");
            var opSqlConnection = new SqlConnection(sqlConnection.ConnectionString);
            var sqlserver = new Server(new ServerConnection(opSqlConnection));
            var user = sqlserver.Logins
                .OfType<Login>()
                .SingleOrDefault(x => x.Name == userName);
            if (user != null)
            {
                if (!overWriteExisting)
                    return new OperationResult(false, "User already exists, and overwrite is noch activated",
                        null);
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, "Removing extisting user");
                user.Disable();
                user.Drop();
            }

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, "Creating database user");
            user = new Login(sqlserver, userName);
            // Policy and expiration checks are turned off before Create, so the password is not
            // held to the Windows password policy and does not expire.
            user.PasswordPolicyEnforced = false;
            user.PasswordExpirationEnabled = false;
            user.LoginType = LoginType.SqlLogin;
            user.Create(password);
            user.Enable();
            return new OperationResult();
        }
        catch (Exception exception)
        {
            return new OperationResult(exception);
        }
    }

    /// <summary>
    /// Passes a dedicated SMO connection to the Server overload and disconnects it once that
    /// overload returns.
    /// </summary>
    public static OperationResult DeleteDatabaseIfExist(SqlConnection connection, string databaseName)
    {
        try
        {
            var opSqlConnection = new SqlConnection(connection.ConnectionString);
            var opServerConnection = new ServerConnection(opSqlConnection);
            var sqlserver = new Server(opServerConnection);
            var operationResult = DeleteDatabaseIfExist(sqlserver, databaseName);
            opServerConnection.Disconnect();
            return operationResult;
        }
        catch (Exception e)
        {
            return new Error(e);
        }
    }

    public static OperationResult
        DeleteDatabaseIfExist(Server server, string databaseName)
    {
        try
        {
            // A missing database counts as success, so the method can be called whether or not the
            // database exists.
            if (!server.Databases.Contains(databaseName))
                return new Ok("Database does not exist and does not need to be deleted");


            // Sessions that use the database are ended first because a drop fails while
            // connections are open; KillDatabase then removes it.
            server.KillAllProcesses(databaseName);
            server.KillDatabase(databaseName);
            return new OperationResult();
        }
        catch (Exception e)
        {
            return new Error(e);
        }
    }

    public static OperationResult DeleteFolder(SqlConnection connection, string folderPath)
    {
        var operationResult = EnableXpShellIfNecessary(connection);
        if (!operationResult.Successful)
            return operationResult;

        var safeFolderPath = EscapeShellArgument(folderPath);
        var script = $"DECLARE @output INT\r\n" +
                     $"EXEC @output = XP_CMDSHELL 'DIR \"{safeFolderPath}\" /B', NO_OUTPUT\r\n" +
                     $"IF @output = 0\r\n" +
                     $"EXEC xp_cmdshell 'RMDIR \"{safeFolderPath}\"'";
        return ExecuteSqlQuery(connection, script);
    }


    /// <summary>
    /// sp_MSforeachtable puts each table's name in place of ?. The leading USE changes the
    /// session's database, and when the caller's connection is already open ExecuteSqlQuery runs on
    /// it, so that connection is left in databaseName afterwards.
    /// </summary>
    public static OperationResult DisableForeignKeys(SqlConnection sqlConnection, string databaseName)
    {
        var sqlDisableForeignKeys = "USE [" + EscapeSqlIdentifier(databaseName) + "] EXEC sp_MSforeachtable \"ALTER TABLE ? NOCHECK CONSTRAINT all\"";
        return ExecuteSqlQuery(sqlConnection, sqlDisableForeignKeys);
    }

    /// <summary>
    ///     Disables all forein keys within the database.
    /// </summary>
    public static Result DisableForeignKeys(this Database database)
    {
        try
        {
            // Each key is altered on its own, one server round trip per key; an exception partway
            // through returns an Error with the earlier keys already disabled.
            foreach (Table table in database.Tables)
            foreach (ForeignKey fk in table.ForeignKeys)
            {
                fk.IsEnabled = false;
                fk.Alter();
            }

            return new Result();
        }
        catch (Exception e)
        {
            return new Error(e);
        }
    }

    /// <summary>
    ///     Enable all forein keys within the database.
    /// </summary>
    public static OperationResult EnableForeignKeys(SqlConnection sqlConnection, string databaseName)
    {
        // WITH CHECK CHECK re-enables the constraints and revalidates existing rows. A row that
        // breaks a constraint makes the statement throw, and ExecuteSqlQuery turns that into a
        // failed result.
        var sqlEnableForeignKeys = "USE [" + EscapeSqlIdentifier(databaseName) + "] exec sp_MSforeachtable \"ALTER TABLE ? WITH CHECK CHECK CONSTRAINT all\"";
        return ExecuteSqlQuery(sqlConnection, sqlEnableForeignKeys);
    }

    /// <summary>
    ///     Enable all forein keys within the database.
    /// </summary>
    public static OperationResult EnableForeignKeys(this Database database)
    {
        try
        {
            // Same per-key loop as DisableForeignKeys; a failure on one key returns an Error with
            // the earlier keys already enabled.
            foreach (Table table in database.Tables)
            foreach (ForeignKey fk in table.ForeignKeys)
            {
                fk.IsEnabled = true;
                fk.Alter();
            }

            return new Result();
        }
        catch (Exception e)
        {
            return new Error(e);
        }
    }

    /// <summary>
    /// Works over its own SMO connection, which is disconnected afterwards. There is no try/catch,
    /// so connection or configuration failures throw to the caller instead of giving a failed
    /// result.
    /// </summary>
    public static OperationResult EnableXpShellIfNecessary(SqlConnection connection)
    {
        var opSqlConnection = new SqlConnection(connection.ConnectionString);
        var opServerConnection = new ServerConnection(opSqlConnection);
        var sqlserver = new Server(opServerConnection);
        var operationResult = EnableXpShellIfNecessary(sqlserver);
        opServerConnection.Disconnect();
        return operationResult;
    }

    /// <summary>
    ///     Checks the XpCmdShellEnabled configuration and enables it when deactivated
    /// </summary>
    public static OperationResult EnableXpShellIfNecessary(Server server)
    {
        // The value is only written when it reads 0, so an enabled setting is left untouched.
        // xp_cmdshell is an advanced option; each change takes effect with Alter (RECONFIGURE).
        if (server.Configuration.XPCmdShellEnabled.ConfigValue == 0)
        {
            // ShowAdvancedOptions is applied before xp_cmdshell is set, and it stays at 1 after
            // the method returns.
            server.Configuration.ShowAdvancedOptions.ConfigValue = 1;
            server.Configuration.Alter();
            server.Configuration.XPCmdShellEnabled.ConfigValue = 1;
            server.Configuration.Alter();
        }
        // Also reached when xp_cmdshell was already on, so success does not show whether anything
        // changed.
        return new OperationResult();
    }

    /// <summary>
    /// Collects the first column of every row each batch returns. A closed connection is replaced
    /// by a new one opened from its connection string. An open connection is used as it is, so
    /// settings such as USE remain on it. Exceptions, SQL errors included, come back as
    /// OperationResult(ex).
    /// </summary>
    public static OperationResult ExecuteSqlQuery(SqlConnection connection,
        string script, string operationName = null)
    {
        try
        {
            SqlConnection newSqlConnection = null;
            var result = new OperationResult {DetailedMessage = operationName + ":\n"};
            if (connection.State == System.Data.ConnectionState.Closed)
            {
                newSqlConnection = new SqlConnection(connection.ConnectionString);
                newSqlConnection.Open();
            }

            // Batches are split only on the exact text "GO\n"; a GO that ends in CRLF, or a
            // lowercase go, stays inside its batch.
            var scripts = script.Split(["GO\n"], StringSplitOptions.RemoveEmptyEntries);


            foreach (var s in scripts)
            {
                using var cmd = new SqlCommand(s, newSqlConnection ?? connection);
                // Only reader[0] is read, so from a result with several columns only the first is
                // collected; empty or whitespace values are skipped.
                var reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    var message = reader[0].ToString();
                    if (string.IsNullOrWhiteSpace(message))
                        continue;
                    result.DetailedMessage += message + "\n";
                }

                // The reader is closed before the next batch because a connection without MARS
                // allows only one open reader.
                reader.Close();
            }

            // Success is judged from the collected text, not from an exception. An output line
            // that starts with "Error" or "Fehler", after the operationName and ":\n" prefix, or
            // any occurrence of "Systemfehler" in the output marks the run as failed.
            var errorKeywords = new[] { "Error", "Fehler" };
            // With operationName null the prefix is ":\n", since null concatenates as empty, and
            // Substring skips 2 characters; with "Unmapping network drive" it skips 25.
            var outputLines = result.DetailedMessage.Substring((operationName + ":\n").Length).Split('\n');
            result.Successful = !errorKeywords.Any(x =>
                                    outputLines.Any(l => l.ToLower().StartsWith(x.ToLower()))) &&
                                !(result.DetailedMessage?.Contains("Systemfehler") ?? false);
            // Only a connection opened here is closed; the caller's connection stays open.
            newSqlConnection?.Close();
            return result;
        }
        catch (Exception ex)
        {
            return new OperationResult(ex);
        }
    }

    /// <summary>
    /// Returns SMO's DefaultFile, the server's default folder for new data files, read over a
    /// connection that is disconnected before returning; exceptions reach the caller.
    /// </summary>
    public static string
        GetServerDatabasesPath(this SqlConnection con)
    {
        var opSqlConnection = new SqlConnection(con.ConnectionString);
        var opServerConnection = new ServerConnection(opSqlConnection);
        var server = new Server(opServerConnection);
        var operationResult = server.DefaultFile;
        opServerConnection.Disconnect();
        return operationResult;
    }

    public static OperationResult MapNetworkDrive(SqlConnection connection, string path, string userName,
        string password, Action<LogEntry> onLog = null)
    {
        // Enables xp_cmdshell, then clears any existing T: mapping so that net use can assign the
        // letter again.
        EnableXpShellIfNecessary(connection);
        LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, $"Disconnecting extisting network drive ({TempSqlServerDrive})");
        var operationResult = UnMapNetworkDrive(connection);
        if (!operationResult.Successful)
            return operationResult;

        var sqlPath = path;
        // For a path \\host\share this builds EXEC XP_CMDSHELL 'net use T: "\\host\share"' and
        // adds /user:"name" "password" when a user name is given. The mapping is made on the SQL
        // Server host under the account that xp_cmdshell runs as.
        var sqlNetworkDriveMap = $"EXEC XP_CMDSHELL 'net use {TempSqlServerDrive} \"{EscapeShellArgument(sqlPath.RemoveTrailingSlashes())}\"";
        if (!string.IsNullOrWhiteSpace(userName))
            sqlNetworkDriveMap += $" /user:\"{EscapeShellArgument(userName)}\" \"{EscapeShellArgument(password)}\"";
        sqlNetworkDriveMap += "'";
        LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, $"Mapping ({sqlPath}) to network drive ({TempSqlServerDrive})");
        // operationName becomes the first line of DetailedMessage, so the net use output follows
        // "Mapping network drive (path):".
        operationResult = ExecuteSqlQuery(connection, sqlNetworkDriveMap, $"Mapping network drive ({sqlPath})");
        return operationResult;
    }

    /// <summary>
    /// Can move every table, non-system stored procedure, assembly and certificate to owner dbo,
    /// then makes userName the database owner. The database and login are matched by exact,
    /// case-sensitive name, and if either is missing the call returns a failed result before
    /// anything changes.
    /// </summary>
    public static OperationResult SetOwnerForDatabase(SqlConnection sqlConnection, string databaseName, string userName,
        bool setForAllObjects = false, Action<LogEntry> onLog = null, Action<int> onProgress = null)
    {
        try
        {
            var logMessage = $"Setting User {userName} as Owner on Database {databaseName}";
            if (setForAllObjects)
                logMessage += " and all Objects within";
            LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, logMessage);
            LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, "Connecting to Server and Database");
            var opSqlConnection = new SqlConnection(sqlConnection.ConnectionString);
            var sqlserver = new Server(new ServerConnection(opSqlConnection));
            var database = sqlserver.Databases
                .OfType<Database>()
                .FirstOrDefault(d => d.Name == databaseName);

            if (database == null)
                return new OperationResult(false, $"Database {databaseName} does not exist");

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, $"Searching for user {userName}");
            var user = sqlserver.Logins
                .OfType<Login>()
                .SingleOrDefault(x => x.Name == userName);

            if (user == null)
                return new OperationResult(false, $"User {userName} does not exist");

            if (setForAllObjects)
            {
                // iMax counts all four collections, system procedures included, because they still
                // advance i. Progress is reported before i increments, so with iMax 8 the reports
                // are 0, 12, 25, 38, 50, 62, 75, 88; Convert.ToInt32 rounds halves to even (12.5
                // becomes 12, 37.5 becomes 38), and 100 is never reported here. With iMax 0 no
                // loop body runs, so nothing divides by zero.
                var iMax = database.Tables.Count + database.StoredProcedures.Count +
                           database.Assemblies.Count + database.Certificates.Count;
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, "Assigning Tables to \"dbo\"");
                double i = 0;
                foreach (Table table in database.Tables)
                {
                    table.Owner = "dbo";
                    table.Alter();
                    onProgress?.Invoke(Convert.ToInt32(i / iMax * 100));
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, $"Processing table {table.Name}");
                    i++;
                }

                LogEntryHelpers.Log(onLog, LogEntry.LogType.Info, "Assigning StoredProcedures to \"dbo\"");
                foreach (StoredProcedure storedProcedure in database.StoredProcedures)
                    if (storedProcedure.IsSystemObject)
                    {
                        // System procedures are only counted for progress and are not altered.
                        onProgress?.Invoke(Convert.ToInt32(i / iMax * 100));
                        i++;
                    }
                    else
                    {
                        storedProcedure.Owner = "dbo";
                        storedProcedure.Alter();
                        onProgress?.Invoke(Convert.ToInt32(i / iMax * 100));
                        LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, $"Processing stored procedure {storedProcedure.Name}");
                        i++;
                    }

                LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, "Assigning Assemblies to \"dbo\"");
                foreach (SqlAssembly assembly in database.Assemblies)
                {
                    assembly.Owner = "dbo";
                    assembly.Alter();
                    onProgress?.Invoke(Convert.ToInt32(i / iMax * 100));
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, $"Processing assembly {assembly.Name}");
                    i++;
                }

                LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, "Assigning Certificates to \"dbo\"");
                foreach (Certificate certificate in database.Certificates)
                {
                    certificate.Owner = "dbo";
                    certificate.Alter();
                    onProgress?.Invoke(Convert.ToInt32(i / iMax * 100));
                    LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, $"Processing certificate {certificate.Name}");
                    i++;
                }
            }

            // A login that is already mapped to a user in the database cannot become its owner, so
            // that user is dropped first and the database refreshed so Users reflects the drop.
            if (database.Users.Contains(user.Name))
            {
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug,
                    $"Removing existing user {user.Name} from database");
                database.Users[user.Name].Drop();
                database.Alter();
                database.Refresh();
            }

            if (database.Users["dbo"].Login != user.Name)
            {
                LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, $"Assigning Database {database.Name} to user {user.Name}");
                var dbuser = new User(database, user.Name);
                dbuser.Login = user.Name;
                dbuser.UserType = UserType.SqlLogin;
                dbuser.Create();
                database.Alter();
            }

            LogEntryHelpers.Log(onLog, LogEntry.LogType.Debug, $"Setting User {user.Name} as database owner");
            // The second argument lets SMO change the owner even when the login is mapped to a
            // user in the database.
            database.SetOwner(user.Name, true);
            database.Alter();
            return new OperationResult();
        }
        catch (Exception exception)
        {
            return new OperationResult(exception);
        }
    }
    /// <summary>
    /// The net use output is not inspected, so the method reports success whenever the query runs,
    /// including when T: was not mapped; this lets MapNetworkDrive call it whether or not a mapping
    /// exists.
    /// </summary>
    public static OperationResult UnMapNetworkDrive(SqlConnection connection)
    {
        if (connection == null)
            return new OperationResult(false, "SQL Connection was null");

        // Runs in cleanup paths, so a server that cannot be reached gives a failed result instead
        // of an exception that would replace the result being cleaned up after.
        try
        {
            EnableXpShellIfNecessary(connection);

            ExecuteSqlQuery(connection, $"EXEC XP_CMDSHELL 'net use {TempSqlServerDrive} /delete'",
                "Unmapping network drive");
            return new OperationResult();
        }
        catch (Exception exception)
        {
            return new OperationResult(exception);
        }
    }

    /// <summary>
    /// Returns the first IPv4 address in the DNS entry for this machine's host name, or null when
    /// there is none; IPv6 addresses are skipped. DNS failures throw through
    /// CheckIfServerIsLocalhost.
    /// </summary>
    private static string GetLocalIPAddress()
    {
        var host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
        foreach (var ip in host.AddressList)
            if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                return ip.ToString();

        return null;
    }

    /// <summary>
    /// Doubles ] for use inside [ ] identifiers; null passes through as null.
    /// </summary>
    private static string EscapeSqlIdentifier(string value) => value?.Replace("]", "]]");

    private static string EscapeSqlLiteral(string value) => value?.Replace("'", "''");

    /// <summary>
    /// Removes double quotes so a value cannot end the cmd quoting around it, then doubles single
    /// quotes because the command sits inside the xp_cmdshell literal. Example: O'Brien "x" becomes
    /// O''Brien x.
    /// </summary>
    private static string EscapeShellArgument(string value) => EscapeSqlLiteral(value?.Replace("\"", string.Empty));
}
