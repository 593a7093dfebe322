/*
 * Wraps SQL Server Management Objects and SqlClient for a database manager. Each public method
 * builds a connection from the caller's settings through SqlHelper.BuildSqlConnection, usually
 * wraps it in an SMO Server, and returns an OperationResult with any data in out parameters,
 * catching exceptions instead of throwing them. All state is static and shared: a queue of waiting
 * tasks, a single ActiveTask and a list of finished tasks. AddTask enqueues a task, and DoWork
 * starts a TaskWorker on a background task when no task is active. WriteLogLine and SetNewStatus
 * write into ActiveTask, so progress from methods the worker calls is recorded on that task, while
 * calls made with no active task log nothing.
 */
using AutoMapper;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.MethodOptionClasses;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker.Automapper;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.FileManagementHelper.Helper;
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static ZENSANIA.SqlServerAndDatabaseHelper.Helper.Extensions;
using Column = ZENSANIA.DatabaseManager.Contracts.Model.Column;
using Configuration = ZENSANIA.DatabaseManager.Contracts.Model.Configuration;
using SqlHelper = ZENSANIA.DatabaseManager.SqlWorker.Helper.SqlHelper;
using Table = ZENSANIA.DatabaseManager.Contracts.Model.Table;

namespace ZENSANIA.DatabaseManager.SqlWorker
{
    /// <summary>
    /// Every member is static, so the task lists, ActiveTask and AdditioDestinationPaths are one
    /// shared set for the whole process.
    /// </summary>
    public static class SqlWorker
    {
        #region Properties

        /// <summary>
        /// Null means the worker is idle. DoWork checks this before starting a worker, and
        /// WriteLogLine and SetNewStatus write here only while it is set.
        /// </summary>
        public static IMSDETask? ActiveTask { get; set; }

        /// <summary>
        /// AddTask appends to this list. DoWork reads the first entry as the next active task but
        /// does not remove it from the list.
        /// </summary>
        public static List<IMSDETask> WaitingTasks { get; set; }

        /// <summary>
        /// The static constructor does not set this list, so it stays null until something assigns
        /// it. GetDirectoriesWithFiles both returns it and falls back to it.
        /// </summary>
        public static List<DestinationPath> AdditioDestinationPaths { get; set; }

        /// <summary>
        /// DeleteDatabase and ModifyDatabase append their task here on success and on failure, so
        /// the task's status and log show the outcome.
        /// </summary>
        public static List<IMSDETask> FinishedTasks { get; set; }

        public static List<MsdeTaskBase> FinishedMsdeTaskBases
        {
            get
            {
                // Builds a new list on every read, with one new MsdeTaskBase per finished task.
                // Unlike GetConfigurationWorkerStatus, it does not filter out nulls, so a null
                // entry in FinishedTasks gives a null element.
                return FinishedTasks.Select(GetBaseTask).ToList(); ;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Starts both task lists empty so AddTask, DoWork and the finished-list appends can use
        /// them directly. ActiveTask and AdditioDestinationPaths start null.
        /// </summary>
        static SqlWorker()
        {
            WaitingTasks = [];
            FinishedTasks = [];
        }

        #endregion Constructors

        #region Methods

        public static OperationResult AddTask(IMSDETask msdeTask)
        {
            try
            {
                // The setter is public, so the list may have been set to null. Recreating it here
                // keeps the Add below from throwing.
                WaitingTasks ??= [];

                WaitingTasks.Add(msdeTask);
                // Starts a worker only if no task is active; otherwise the new task just waits.
                // The returned result covers queuing and starting only. The task's own outcome
                // shows up later in its status and in FinishedTasks.
                DoWork();
                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        public static OperationResult AttachDatabase(AttachDatabaseParameter attachDatabaseParameter, out AttachDatabaseReturnParameter? attachDatabaseReturnParameter)
        {
            try
            {
                attachDatabaseReturnParameter = new();

                // Records the step only when a task is active. A direct call with no task still
                // attaches the database but leaves no log.
                SetNewStatus("Attaching Database");

                Server server = new(new ServerConnection(new SqlHelper().BuildSqlConnection(attachDatabaseParameter.SqlServerConnection)));
                StringCollection stringCollection = [];
                // The files are passed in the caller's order. The return parameter stays empty on
                // success, so only the OperationResult reports the outcome.
                stringCollection.AddRange(attachDatabaseParameter.DatabaseFiles);
                server.AttachDatabase(attachDatabaseParameter.DatabaseName, stringCollection);

                return new OperationResult();
            }
            catch (Exception exception)
            {
                attachDatabaseReturnParameter = null;
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Attaches multiple databases to the SQL Server from a mapping file.
        /// </summary>
        /// <param name="parameter">Parameters containing server connection and database mappings.</param>
        /// <param name="returnParameter">Return parameter, null on failure.</param>
        /// <returns>OperationResult indicating success or failure.</returns>
        public static OperationResult BatchAttachDatabase(BatchAttachDatabaseParameter parameter, out BatchAttachDatabaseReturnParameter returnParameter)
        {
            try
            {
                // Created before any check, so the early return for an empty mapping still hands
                // back a non-null return parameter.
                returnParameter = new BatchAttachDatabaseReturnParameter();
                bool successful = true;

                var databases = parameter.DetachedDatabasesCollection?.DetachedDatabases;
                // A null collection, a null list and an empty list are all reported as the same
                // failure, before any server connection is made.
                if (databases == null || !databases.Any())
                {
                    return new OperationResult(false, "No databases given in mapping file");
                }

                foreach (var db in databases)
                {
                    try
                    {
                        SetNewStatus("Attaching Database");

                        // A new Server and connection is built for each database, so a connection
                        // problem on one entry does not stop the entries after it.
                        Server server = new(new ServerConnection(new SqlHelper().BuildSqlConnection(parameter.SqlServerConnection)));
                        StringCollection databaseFilenames = [];
                        // Each file path is the local base path joined with the file's relative
                        // path, for example base D:\Data and Sales\Sales.mdf give
                        // D:\Data\Sales\Sales.mdf. Data files come first and the log file, if any,
                        // is added last.
                        db.Files.ForEach(x => databaseFilenames.Add(Path.Combine(parameter.LocalBasePath, x.RelativePath)));
                        if (db.LogFile != null)
                        {
                            databaseFilenames.Add(Path.Combine(parameter.LocalBasePath, db.LogFile.RelativePath));
                        }

                        server.AttachDatabase(db.Name, databaseFilenames);
                    }
                    catch (Exception ex)
                    {
                        // The message reaches a log only when a task is active. Clearing the flag
                        // lets the loop go on while the final result reports the failure.
                        WriteLogLine($"Error attaching database {db.Name}:\n{ex.Message}");
                        successful = false;
                    }

                }

                // The result is successful only if every database in the mapping attached without
                // an exception.
                return successful ? new OperationResult() : new OperationResult(false, "At least one database could not be attached!");
            }
            catch (Exception exception)
            {
                returnParameter = null;
                return new OperationResult(exception);
            }
        }

        public static OperationResult CreateDirectory(DestinationPath destinationPath, string folderName)
        {
            try
            {
                // The folder name is appended to the destination path after AddSlash.
                // Directory.CreateDirectory also creates missing parent folders and does nothing
                // if the folder already exists.
                Directory.CreateDirectory(destinationPath.FullPath.AddSlash() + folderName);
                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(false, $"Error creating folder" + folderName + $".{exception.Message}", "", exception);
            }
        }

        public static OperationResult DeleteDatabase(DeleteDatabaseTask deleteDatabaseTask)
        {
            try
            {
                // This one SqlConnection serves both the SMO Server and the later DeleteFolder
                // call.
                SqlConnection serverConnection = new SqlHelper().BuildSqlConnection(deleteDatabaseTask.ServerSetting);
                Server server = new(new ServerConnection(serverConnection));

                deleteDatabaseTask.ExecutionTime = DateTime.Now;
                // The status is set to Successful before any work runs. If a step throws, the
                // catch block overwrites it with Failed.
                deleteDatabaseTask.MsdeTaskStatus = MSDETaskStatus.Successful;

                deleteDatabaseTask.TaskLog += $"Deleting database {deleteDatabaseTask.DatabaseName}.";
                // The primary file path must be read before the kill, because the database is gone
                // from the server afterward. A name that is not on the server makes the indexer
                // return null, and the property read then lands in the catch block.
                string databasePath = server.Databases[deleteDatabaseTask.DatabaseName].PrimaryFilePath;
                // SMO's KillDatabase ends the database's connections and then drops it.
                server.KillDatabase(deleteDatabaseTask.DatabaseName);

                // The folder is deleted only when its own name equals the database name. This guards
                // against removing a shared data folder used by other databases.
                if (string.Equals(Path.GetFileName(databasePath.TrimEnd('\\', '/')), deleteDatabaseTask.DatabaseName, StringComparison.OrdinalIgnoreCase))
                {
                    // Example: a path of D:\Data\Sales\ trims to D:\Data\Sales, whose last part,
                    // Sales, matches a database named sales, so the folder is deleted through the
                    // server connection. A path of D:\Data gives Data, so nothing is deleted.
                    new SqlHelper().DeleteFolder(serverConnection, databasePath.AddSlash());
                }

                // The task goes into the shared finished list so status queries can report it.
                FinishedTasks.Add(deleteDatabaseTask);
                return new OperationResult();
            }
            catch (Exception exception)
            {
                // The log gets every message in the exception chain, not just the top one.
                deleteDatabaseTask.MsdeTaskStatus = MSDETaskStatus.Failed;
                deleteDatabaseTask.TaskLog += "Error deleting Database:\n" + exception.GetAllExceptionmessages();
                FinishedTasks.Add(deleteDatabaseTask);
                return new OperationResult(exception);
            }
        }

        public static OperationResult DeleteFile(DestinationPath destinationPath, MsdeFile file)
        {
            try
            {
                // Directory.Delete without the recursive flag removes only an empty folder and
                // throws otherwise. The catch then reports this as a failure.
                if (file.Type == MsdeFileType.Folder)
                {
                    Directory.Delete(file.PathToFile);
                }

                // Folders and files use different path members: PathToFile for folders and
                // GetCompletePath for files. Any other type matches neither branch and is reported
                // as success.
                if (file.Type == MsdeFileType.File)
                {
                    System.IO.File.Delete(file.GetCompletePath());
                }

                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(false, $"Error deleting {file.Type} {file.FileName}. {exception.Message}", "", exception);
            }
        }

        public static OperationResult DetachDatabase(DetachDatabaseParameter parameter, out DetachDatabaseReturnParameter? returnParameter)
        {
            try
            {
                // Created up front so the mappings can be attached even when some detaches fail.
                returnParameter = new DetachDatabaseReturnParameter();

                SetNewStatus("Detaching Databases");

                SqlConnection serverConnection = new SqlHelper().BuildSqlConnection(parameter.SqlServerConnection);
                Server server = new(new ServerConnection(serverConnection));
                List<DetachedDatabase> databaseMappings = [];
                bool successful = true;

                // All databases share one Server. Each one gets its own try block, so one failure
                // does not stop the rest.
                foreach (SqlDatabase database in parameter.SqlDatabases)
                {
                    try
                    {
                        // A database not found on the server is only logged and skipped. It does
                        // not clear the success flag, so a run where every name is missing still
                        // reports success with an empty mapping.
                        if (!server.Databases.Contains(database.Name))
                        {
                            WriteLogLine($"Database {database.Name} could not be found! Continuing...");
                            continue;
                        }
                        // The helper returns the detached database's description, which is
                        // collected for the caller, for example to attach it again later.
                        DetachedDatabase detachedDatabase = new SqlHelper().DetacheDatabase(server, database);
                        databaseMappings.Add(detachedDatabase);
                        WriteLogLine($"Database {database.Name} successfuly detached...");
                    }
                    catch (Exception ex)
                    {
                        WriteLogLine($"Error detaching Database {database.Name}:\n{ex.Message}");
                        successful = false;
                    }

                }
                // Holds only the databases that detached without an exception. It is set on
                // partial failure too, so the caller can still use the mappings that worked.
                returnParameter.DatabaseMappings = new DetachedDatabasesCollection(databaseMappings);

                return successful ? new OperationResult() : new OperationResult(false, "Error detaching at least one database!");
            }
            catch (Exception exception)
            {
                returnParameter = null;
                return new OperationResult(exception);
            }
        }

        public static OperationResult DiscoverSqlServers(DiscoverSqlServersParameter discoverSqlServersParameter, out DiscoverSqlServersReturnParameter? discoverSqlServersReturnParameter)
        {
            try
            {
                discoverSqlServersReturnParameter = new DiscoverSqlServersReturnParameter();

                // Passing false asks SMO for servers on the network as well, not only local
                // instances.
                DataTable dataTable = SmoApplication.EnumAvailableSqlServers(false);
                foreach (DataRow availableSqlServerRow in dataTable.Rows)
                {
                    // An instance named MSSQLSERVER or left blank is the default instance and is
                    // addressed by server name alone. Any other instance becomes server\instance,
                    // for example DB01 with SQLEXPRESS gives DB01\SQLEXPRESS. An IsLocal value
                    // that is not boolean text throws, which fails the whole discovery.
                    discoverSqlServersReturnParameter.DiscoveredServers.Add(new SQLServerConnection()
                    {
                        Name = availableSqlServerRow["Name"].ToString(),
                        ServerAdress = (availableSqlServerRow["Instance"].ToString() == "MSSQLSERVER" || availableSqlServerRow["Instance"].ToString() == "") ? availableSqlServerRow["Server"].ToString() : $"{availableSqlServerRow["Server"]}\\{availableSqlServerRow["Instance"]}",
                        IsOnLocalhost = Convert.ToBoolean(availableSqlServerRow["IsLocal"].ToString())
                    });
                }
                return new OperationResult();
            }
            catch (Exception exception)
            {
                discoverSqlServersReturnParameter = null;
                return new OperationResult(exception);
            }
        }
        
        public static void DoWork()
        {
            // Returning while a task is active means only one worker runs at a time. This method
            // assumes WaitingTasks is not empty, since First throws on an empty list. AddTask
            // calls it right after adding.
            if (ActiveTask != null) return;
            ActiveTask = WaitingTasks.First();
            // The worker runs on a thread-pool task, so AddTask returns without waiting for the
            // task to execute.
            Task.Factory.StartNew(() => new TaskWorker().DoWork());
        }

        public static OperationResult ExecuteQuery(SQLServerConnection serverConnection, SqlDatabase database, string query, out DataTable? dataTable)
        {
            dataTable = null;
            SqlConnection? sqlDatabaseConnection = null;
            SqlDataAdapter? sqlDataAdapter = null;
            try
            {
                // The connection targets the given database by name, unlike most methods here,
                // which connect at server level.
                sqlDatabaseConnection = new SqlHelper().BuildSqlConnection(serverConnection, database.Name, false, 3600);

                SqlCommand sqlCommand = new SqlCommand(query, sqlDatabaseConnection);

                // The connection is opened here. SqlDataAdapter.Fill then leaves it open, which is
                // why it is closed explicitly afterward.
                sqlDatabaseConnection.Open();


                sqlDataAdapter = new SqlDataAdapter(sqlCommand);
                dataTable = new DataTable();
                // Fills one DataTable with the query's first result set.
                sqlDataAdapter.Fill(dataTable);
                sqlDatabaseConnection.Close();
                sqlDataAdapter.Dispose();
                return new OperationResult();
            }
            catch (Exception exception)
            {
                // On failure the out table is whatever existed at the time of the error: null if
                // the error came before the table was created, otherwise that table.
                if (sqlDatabaseConnection != null)
                {
                    sqlDatabaseConnection.Close();
                }
                sqlDataAdapter?.Dispose();
                return new OperationResult(exception);
            }
        }

        public static OperationResult GetAllColums(SQLServerConnection serverConnection, SqlDatabase database, Table table, out List<Column>? columns)
        {
            columns = null;
            try
            {
                Server server = new(new ServerConnection(new SqlHelper().BuildSqlConnection(serverConnection)));
                // A table that does not exist leaves columns null while the result is still
                // successful, so the caller must tell "not found" apart from "no columns". A
                // missing database makes the indexer return null and ends in the exception branch.
                // A "[schema].[name]" table name, as GetAllTables returns outside dbo, is looked up
                // by name and schema.
                var schemaAndName = table.TableName.StartsWith("[") ? table.TableName[1..^1].Split("].[", 2) : new[] { table.TableName };
                // Example: [sales].[Orders] loses its first and last characters to become
                // sales].[Orders, and splitting on ].[ gives sales and Orders. The lookup is then
                // Tables["Orders", "sales"]. A plain name such as Orders is looked up with the
                // default schema.
                ColumnCollection? columsFromTable = (schemaAndName.Length == 2 ? server.Databases[database.Name].Tables[schemaAndName[1], schemaAndName[0]] : server.Databases[database.Name].Tables[table.TableName])?.Columns;
                if (columsFromTable != null)
                {
                    columns = [];
                    foreach (Microsoft.SqlServer.Management.Smo.Column column in columsFromTable)
                    {
                        // ColumnType joins the type name and its maximum length, for example
                        // nvarchar with length 50 gives nvarchar (50).
                        columns.Add(new Column()
                        {
                            ColumnName = column.Name,
                            ColumnType = $"{column.DataType.Name} ({column.DataType.MaximumLength})",
                            Nullable = column.Nullable,
                            IsPrimaryKey = column.InPrimaryKey
                        });
                    }
                }
                return new();

            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        public static OperationResult GetAllDatabases(SQLServerConnection serverConnection, List<SqlDatabaseDetails> databaseDetails, out List<SqlDatabase>? databases, string forUser)
        {
            databases = null;
            try
            {
                // Only this method passes these connection settings, with no database name.
                Server server = new(new ServerConnection(new SqlHelper().BuildSqlConnection(serverConnection, null, false, 60)));

                if (server.Databases != null)
                {
                    // The list is created before the loop. If reading a database throws partway
                    // through, the caller gets the entries added so far together with a failed
                    // result.
                    databases = [];
                    foreach (Database database in server.Databases)
                    {
                        SqlDatabase newDatabaseEntry = new()
                        {
                            Name = database.Name,
                        };
                        // Checks whether the database's own user list contains the name. This is a
                        // database user, not a server login. A blank name leaves AssignedToUser
                        // unset.
                        if (!string.IsNullOrWhiteSpace(forUser))
                        {
                            newDatabaseEntry.AssignedToUser = database.Users.Contains(forUser);
                        }
                        // Each requested detail is read only when its flag is in the list, so a
                        // caller can ask for just the names. The list must not be null, or the
                        // first database's check throws.
                        if (databaseDetails.Contains(SqlDatabaseDetails.Owner))
                        {
                            newDatabaseEntry.Owner = database.Owner;
                        }
                        if (databaseDetails.Contains(SqlDatabaseDetails.Size))
                        {
                            newDatabaseEntry.Size = database.Size;
                        }
                        if (databaseDetails.Contains(SqlDatabaseDetails.ActiveConnections))
                        {
                            newDatabaseEntry.ActiveConnections = database.ActiveConnections;
                        }
                        if (databaseDetails.Contains(SqlDatabaseDetails.Version))
                        {
                            newDatabaseEntry.Version = database.Version;
                        }
                        if (databaseDetails.Contains(SqlDatabaseDetails.AutoShrink))
                        {
                            newDatabaseEntry.AutoShrink = database.AutoShrink;
                        }
                        if (databaseDetails.Contains(SqlDatabaseDetails.TDE))
                        {
                            newDatabaseEntry.EncryptionEnabled = database.EncryptionEnabled;
                        }
                        if (databaseDetails.Contains(SqlDatabaseDetails.IsAccessible))
                        {
                            newDatabaseEntry.IsAccessible = database.IsAccessible;
                        }
                        if (databaseDetails.Contains(SqlDatabaseDetails.CreateDate))
                        {
                            newDatabaseEntry.CreateDate = database.CreateDate;
                        }
                        if (databaseDetails.Contains(SqlDatabaseDetails.PrimaryFilePath))
                        {
                            newDatabaseEntry.PrimaryFilePath = database.PrimaryFilePath;
                        }
                        databases.Add(newDatabaseEntry);
                    }
                }
                return new();

            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        public static OperationResult GetAllSqlUsers(SQLServerConnection serverConnection, out List<SqlUser>? sqlUsers)
        {
            try
            {
                // The list is filled with server-level logins, not database users, and only their
                // names are copied.
                sqlUsers = [];
                Server server = new(new ServerConnection(new SqlHelper().BuildSqlConnection(serverConnection)));

                foreach (Login? login in server.Logins)
                {
                    sqlUsers.Add(new SqlUser()
                    {
                        Username = login.Name,
                    });
                }
                return new();

            }
            catch (Exception exception)
            {
                sqlUsers = null;
                return new OperationResult(exception);
            }
        }

        public static OperationResult GetAllTables(SQLServerConnection serverConnection, SqlDatabase database, out List<Table>? tables, GetAllTablesAdvancedOptions advancedOptions)
        {
            tables = null;
            try
            {
                Server server = new(new ServerConnection(new SqlHelper().BuildSqlConnection(serverConnection)));
                // A database name not on the server makes the indexer return null, and reading
                // Tables then sends the call to the exception branch.
                TableCollection? tablesFromDatabase = server.Databases[database.Name].Tables;
                if (tablesFromDatabase != null)
                {
                    tables = new List<Table>();
                    foreach (Microsoft.SqlServer.Management.Smo.Table t in tablesFromDatabase)
                    {
                        string tableName = t.ToString();
                        // Only dbo tables lose their schema prefix. For example, [dbo].[Orders]
                        // becomes Orders, while [sales].[Orders] stays bracketed, and GetAllColums
                        // parses that bracketed form back into schema and name.
                        if (tableName.StartsWith("[dbo].["))
                        {
                            tableName = tableName.Replace("[dbo].[", "").Replace("]", "");
                        }
                        Table newTableEntry = new()
                        {
                            TableName = tableName,
                        };
                        if (advancedOptions.IncludeRecordCount)
                        {
                            newTableEntry.Records = t.RowCount;
                        }
                        if (advancedOptions.IncludeTableSize)
                        {
                            // SMO gives DataSpaceUsed in kilobytes, and multiplying by 1024 stores
                            // bytes. For example, 12.5 becomes 12800.
                            newTableEntry.Size = Convert.ToInt64(t.DataSpaceUsed * 1024);
                        }
                        tables.Add(newTableEntry);
                    }
                }
                return new();

            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        public static ConfigurationWorkerStatus GetConfigurationWorkerStatus()
        {
            // Handles null lists and a null ActiveTask, so a status query never throws.
            // GetBaseTask returns null only for a null entry, and those nulls are filtered out.
            return new ConfigurationWorkerStatus()
            {
                ActiveTask = GetBaseTask(ActiveTask),
                TaskWaiting = WaitingTasks?.Select(GetBaseTask).Where(x => x != null).ToList() ?? [],
                TaskFinished = FinishedTasks?.Select(GetBaseTask).Where(x => x != null).ToList() ?? []
            };
        }

        public static OperationResult GetDetailedDatabaseInfos(SQLServerConnection serverConnection, SqlDatabase sqlDatabase, out SqlDatabaseInfos? sqlDatabaseDetails)
        {
            sqlDatabaseDetails = null;
            try
            {
                // A null selection is a failure. A name not found on the server is still a success
                // but leaves the details null.
                if (sqlDatabase == null)
                {
                    return new OperationResult(false, "No Database selected");
                }
                Server server = new(new ServerConnection(new SqlHelper().BuildSqlConnection(serverConnection, timeoutInMinutes: 5)));

                if (server.Databases.Contains(sqlDatabase.Name))
                {
                    Database database = server.Databases[sqlDatabase.Name];
                    // The AutoMapper setup in the Automapper namespace decides which SMO database
                    // properties are copied.
                    sqlDatabaseDetails = Map.DatabaseManagerMapper.Map<SqlDatabaseInfos>(database);
                }
                return new();

            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        public static OperationResult GetDetailedSqlServerInfos(SQLServerConnection serverConnection, out DetailedSqlServerInfo? sqlServerInfo)
        {
            sqlServerInfo = null;
            try
            {
                SqlConnection sqlConnection = new SqlHelper().BuildSqlConnection(serverConnection, timeoutInMinutes: 5); ;
                Server server = new(new ServerConnection(sqlConnection));
                SqlHelper sqlHelper = new SqlHelper();

                // SMO reports PhysicalMemory in megabytes and PhysicalMemoryUsageInKB in
                // kilobytes, so both are scaled to bytes. For example, 16384 MB gives 17179869184.
                // The same SqlConnection serves the helper queries and the SMO Server.
                sqlServerInfo = new DetailedSqlServerInfo()
                {
                    DriveInfos = sqlHelper.GetServerDiscsSpaces(sqlConnection),
                    DatabasesPath = sqlHelper.GetServerDatabasesPath(sqlConnection),
                    Name = serverConnection.Name,
                    BackupDirectory = server.BackupDirectory,
                    Version = server.VersionString,
                    PhysicalMemoryOfSystem = Convert.ToInt64(server.PhysicalMemory * 1024L * 1024L),
                    Edition = server.Edition,
                    Language = server.Language,
                    NetName = server.NetName,
                    OSVersion = server.OSVersion,
                    PhysicalMemoryUsageBySqlServer = Convert.ToInt64(server.PhysicalMemoryUsageInKB * 1024),
                    Status = server.Status.ToString()
                };
                return new();

            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        public static OperationResult GetDetailedSqlUserInfos(SQLServerConnection serverConnection, SqlUser sqlUser, out SqlUserInfo? sqlUserInfo)
        {
            sqlUserInfo = null;
            try
            {
                if (sqlUser == null)
                {
                    return new OperationResult(false, "No SQL User selected");
                }
                Server server = new(new ServerConnection(new SqlHelper().BuildSqlConnection(serverConnection, timeoutInMinutes: 5)));

                if (server.Logins.Contains(sqlUser.Username))
                {
                    Login login = server.Logins[sqlUser.Username];
                    // Disabled, locked, password-expiry and policy flags apply only to SQL logins.
                    // Other login types, such as Windows logins, get null for them. A login not
                    // found leaves the out value null with a successful result.
                    sqlUserInfo = new()
                    {
                        ID = login.ID,
                        CreateDate = login.CreateDate,
                        IsDisabled = login.LoginType == LoginType.SqlLogin ? login.IsDisabled : null,
                        IsLocked = login.LoginType == LoginType.SqlLogin ? login.IsLocked : null,
                        Language = login.Language,
                        IsPasswordExpired = login.LoginType == LoginType.SqlLogin ? login.IsPasswordExpired : null,
                        LoginType = login.LoginType.ToString(),
                        Username = login.Name,
                        PasswordExpirationEnabled = login.LoginType == LoginType.SqlLogin ? login.PasswordExpirationEnabled : null,
                        PasswordPolicyEnforced = login.LoginType == LoginType.SqlLogin ? login.PasswordPolicyEnforced : null,
                    };
                }
                return new();

            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        public static OperationResult GetDirectoriesWithFiles(Configuration configuration, out List<MsdeFile> msdeFiles, out List<DestinationPath> serverPaths, List<DestinationPath> additionalPaths, out Dictionary<string, Exception>? errors)
        {
            // The out values are set before the configuration check, so the early failure still
            // returns an empty file list and the shared path list, which may be null.
            msdeFiles = [];
            // The returned server paths are the shared additional paths, not the configuration
            // paths. Paths passed in are listed instead of the shared ones.
            serverPaths = AdditioDestinationPaths;
            additionalPaths ??= AdditioDestinationPaths;
            errors = null;

            try
            {
                if (configuration == null)
                {
                    return new OperationResult(false, "NoMsde server passed");
                }

                List<DestinationPath> destinationPaths = [];

                // Configuration paths come first and the additional paths after them, so the
                // helper gets them in that order. Empty or null lists add nothing.
                if (configuration.DestinationPaths != null && configuration.DestinationPaths.Any())
                {
                    destinationPaths.AddRange(configuration.DestinationPaths);
                }

                if (additionalPaths != null && additionalPaths.Any())
                {
                    destinationPaths.AddRange(additionalPaths);
                }

                // Errors for single paths come back in the errors dictionary rather than as an
                // exception, so this call can succeed while some paths failed.
                msdeFiles = new DirectoryFileHelper().GetDirectoriesWithFiles(destinationPaths, out errors);

                return new();

            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        public static OperationResult GetSqlServerInfos(SQLServerConnection serverConnectionString, out SqlServerInfo sqlServerInfo)
        {
            List<LogEntry> log = [];

            // Filled before the try block, so a failed connection still returns the caller's
            // connection details and empty lists.
            sqlServerInfo = new SqlServerInfo
            {
                SqlDatabases = [],
                DriveInfos = [],
                ServerAdress = serverConnectionString.ServerAdress,
                Name = serverConnectionString.Name,
                SqlUsername = serverConnectionString.SqlUsername,
                SqlPassword = serverConnectionString.SqlPassword,
                IntegratedSecurity = serverConnectionString.IntegratedSecurity
            };
            try
            {
                log.Add(new LogEntry(text: "Starting connection to SQL Server: " + serverConnectionString.ServerAdress, logType: LogEntry.LogType.FullDebug));
                log.Add(new LogEntry(text: $"Authentication: {(serverConnectionString.IntegratedSecurity ? "Windows Authentication" : $"SQL Authentication (User: {serverConnectionString.SqlUsername})")}", logType: LogEntry.LogType.FullDebug));
                log.Add(new LogEntry(text: "Building connection string...", logType: LogEntry.LogType.FullDebug));

                SqlConnection serverConnection = new SqlHelper().BuildSqlConnection(serverConnectionString, timeoutInMinutes: 5);

                log.Add(new LogEntry(text: "Creating SMO server connection...", logType: LogEntry.LogType.FullDebug));

                Server server = new Server(new ServerConnection(serverConnection));

                log.Add(new LogEntry(text: $"Connected to server. Version: {server.VersionString}, Edition: {server.Edition}", logType: LogEntry.LogType.FullDebug));

                log.Add(new LogEntry(text: "Enumerating databases...", logType: LogEntry.LogType.FullDebug));
                int userDatabaseCount = 0;

                foreach (Database database in server.Databases)
                {
                    // Exclude system databases
                    if (!new[] { "master", "model", "msdb", "tempdb" }.Contains(database.Name))
                    {
                        // Inaccessible databases are listed with size 0 and no compatibility
                        // level, because those properties cannot be read. SMO's Size is in
                        // megabytes and is stored as bytes, for example 250.5 gives 262668288.
                        sqlServerInfo.SqlDatabases.Add(new SqlDatabase
                        {
                            Name = database.Name,
                            IsAccessible = database.IsAccessible,
                            Size = database.IsAccessible ? database.Size * 1024 * 1024 : 0,
                            CompatibilityLevel = database.IsAccessible ? (int)database.CompatibilityLevel : null,
                        });
                        userDatabaseCount++;
                    }
                }

                log.Add(new LogEntry(text: $"Found {userDatabaseCount} user databases", logType: LogEntry.LogType.FullDebug));

                // Get server info
                log.Add(new LogEntry(text: "Retrieving server disk information...", logType: LogEntry.LogType.FullDebug));
                SqlHelper sqlHelper = new SqlHelper();
                // Drive space, all-drive free space and the databases path each use a new
                // connection from the same settings, not the one held by the SMO Server.
                sqlServerInfo.DriveInfos = sqlHelper.GetServerDiscsSpaces(sqlHelper.BuildSqlConnection(serverConnectionString));
                sqlServerInfo.AllDrives = sqlHelper.GetAllServerDiscsFreeSpaces(sqlHelper.BuildSqlConnection(serverConnectionString));
                sqlServerInfo.SqlServerVersion = server.Version.ToSqlServerVersion().ToVersionName();
                sqlServerInfo.CurrentCompatibilityLevel = GetServerCompatibilityLevel(server);
                sqlServerInfo.Edition = server.Edition;
                // A case-insensitive substring test, so any edition text containing express, such
                // as Express Edition (64-bit), counts.
                sqlServerInfo.IsExpressEdition = server.Edition.ToLowerInvariant().Contains("express");
                sqlServerInfo.DatabasesPath = sqlHelper.GetServerDatabasesPath(sqlHelper.BuildSqlConnection(serverConnectionString));

                log.Add(new LogEntry(text: "Connection successful", logType: LogEntry.LogType.Success));
                // The collected debug log goes back with the success result, so the caller can
                // show each step.
                return new OperationResult(log);
            }
            catch (Exception exception)
            {
                // Only the outer message and one level of inner exception are logged. Deeper inner
                // exceptions are kept only on the exception passed in the result.
                log.Add(new LogEntry(text: "Connection failed: " + exception.Message, logType: LogEntry.LogType.Error));
                if (exception.InnerException != null)
                {
                    log.Add(new LogEntry(text: "Inner exception: " + exception.InnerException.Message, logType: LogEntry.LogType.Error));
                }
                return new OperationResult(false, "Could not connect to server " + serverConnectionString.Name, "", exception, log);
            }
        }

        public static OperationResult ModifyDatabase(ModifyDatabaseTask modifyDatabaseTask)
        {
            try
            {
                SetNewStatus("Modifying Database");
                SqlHelper sqlHelper = new SqlHelper();
                SqlConnection serverConnection = sqlHelper.BuildSqlConnection(modifyDatabaseTask.ServerSetting);
                Server server = new Server(new ServerConnection(serverConnection));

                modifyDatabaseTask.ExecutionTime = DateTime.Now;
                // All three changes below use this one Database object, in a fixed order: rename,
                // then online or offline, then compatibility level.
                Database database = server.Databases[modifyDatabaseTask.DatabaseName];

                if (modifyDatabaseTask.NewDatabaseName != null)
                {
                    modifyDatabaseTask.TaskLog += "Modifying database name from " + database.Name + " to " + modifyDatabaseTask.NewDatabaseName;
                    // Ends all processes on the database first, since the rename cannot proceed
                    // while other connections hold it. The refresh then makes database.Name return
                    // the new name for the log lines that follow.
                    server.KillAllProcesses(database.Name);
                    database.Rename(modifyDatabaseTask.NewDatabaseName);
                    database.Refresh();
                }
                if (modifyDatabaseTask.Online is not null)
                {
                    // Online true calls SetOnline and false calls SetOffline. Null skips this
                    // step.
                    if (modifyDatabaseTask.Online.Value)
                    {
                        modifyDatabaseTask.TaskLog += "Setting Database " + database.Name + " online";
                        database.SetOnline();
                    }
                    else
                    {
                        modifyDatabaseTask.TaskLog += "Setting Database " + database.Name + " offline";
                        database.SetOffline();
                    }
                }

                // The requested value is cast and compared before it is validated, so a value
                // equal to the current level is skipped with no check. A value that is not a
                // defined CompatibilityLevel throws, and the task ends as Failed.
                if (modifyDatabaseTask.CompatibilityLevel.HasValue && database.CompatibilityLevel != (CompatibilityLevel)modifyDatabaseTask.CompatibilityLevel.Value)
                {
                    // Validate the inputted compatibility level to ensure it's valid
                    if (!Enum.IsDefined(typeof(CompatibilityLevel), modifyDatabaseTask.CompatibilityLevel.Value))
                    {
                        throw new ArgumentOutOfRangeException(nameof(modifyDatabaseTask.CompatibilityLevel), $"Invalid compatibility level provided.");
                    }

                    // Log the operation
                    modifyDatabaseTask.TaskLog += $"Changing compatibility level for {database.Name} to {modifyDatabaseTask.CompatibilityLevel.Value}.";
                    
                    // Set the new compatibility level and apply the change
                    database.CompatibilityLevel = (CompatibilityLevel)modifyDatabaseTask.CompatibilityLevel.Value;
                    // Alter sends the changed property to the server. Refresh then reloads the
                    // object from the server.
                    database.Alter();
                    database.Refresh();
                }

                // The task is added to the finished list before its status is set to Successful.
                // Both happen before the method returns.
                FinishedTasks.Add(modifyDatabaseTask);
                modifyDatabaseTask.MsdeTaskStatus = MSDETaskStatus.Successful;
                return new OperationResult();
            }
            catch (Exception exception)
            {
                // Changes applied before the failure stay in effect, for example a rename followed
                // by a failed compatibility change. Only the status and the log show that the task
                // failed.
                modifyDatabaseTask.MsdeTaskStatus = MSDETaskStatus.Failed;
                modifyDatabaseTask.TaskLog += exception.GetAllExceptionmessages();
                FinishedTasks.Add(modifyDatabaseTask);
                return new OperationResult(exception);
            }
        }

        public static OperationResult ModifySqlServerSettings(SQLServerConnection serverConnection, DetailedSqlServerInfo? sqlServerInfo)
        {
            try
            {
                if (sqlServerInfo == null)
                {
                    return new OperationResult(false, "No Database selected");
                }
                Server server = new(new ServerConnection(new SqlHelper().BuildSqlConnection(serverConnection, timeoutInMinutes: 5)));

                // Of the passed server info, only BackupDirectory is written back. Alter then
                // applies it on the server.
                server.BackupDirectory = sqlServerInfo.BackupDirectory;
                server.Alter();

                return new();

            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Copies an IMSDETask field by field into a new MsdeTaskBase for the status lists. A null
        /// input gives null, which GetConfigurationWorkerStatus filters out.
        /// </summary>
        private static MsdeTaskBase? GetBaseTask(IMSDETask? activeTask)
        {
            if (activeTask == null)
            {
                return null;
            }

            return new MsdeTaskBase()
            {
                Id = activeTask.Id,
                MsdeTaskType = activeTask.MsdeTaskType,
                TaskDescription = activeTask.TaskDescription,
                MsdeTaskStatus = activeTask.MsdeTaskStatus,
                PercentCompleted = activeTask.PercentCompleted,
                ServerSetting = activeTask.ServerSetting,
                CurrentActivity = activeTask.CurrentActivity,
                TaskLog = activeTask.TaskLog,
                DatabaseName = activeTask.DatabaseName,
                CreatingTime = activeTask.CreatingTime,
                ExecutionTime = activeTask.ExecutionTime,
                UserName = activeTask.UserName,
                NotificationType = activeTask.NotificationType,
                SendEmailSettings = activeTask.SendEmailSettings,
                TempPath = activeTask.TempPath,
            };
        }

        private static int? GetServerCompatibilityLevel(Server server)
        {
            if (server?.Version == null) return null;

            // Maps the server's major version to its matching compatibility level enum value, for
            // example major 13 gives Version130. Unknown majors give null.
            switch (server.Version.Major)
            {
                case 8: return (int)CompatibilityLevel.Version80;
                case 9: return (int)CompatibilityLevel.Version90;
                case 10:
                    // Major 10 covers two levels: minor 50 returns 105 as a plain number, and any
                    // other minor returns Version100.
                    if (server.Version.Minor == 50) return 105;
                    return (int)CompatibilityLevel.Version100;
                case 11: return (int)CompatibilityLevel.Version110;
                case 12: return (int)CompatibilityLevel.Version120;
                case 13: return (int)CompatibilityLevel.Version130;
                case 14: return (int)CompatibilityLevel.Version140;
                case 15: return (int)CompatibilityLevel.Version150;
                case 16: return (int)CompatibilityLevel.Version160;
                default: return null;
            }
        }

        public static void WriteLogLine(string logEntry)
        {
            // Does nothing when no task is active. Otherwise the line goes to the console and onto
            // the task log, followed by a newline.
            if (ActiveTask == null) { return; }
            Console.WriteLine(logEntry);
            ActiveTask.TaskLog += logEntry + Environment.NewLine;
        }

        /// <summary>
        /// Sets the current task status to the given status and logs it
        /// </summary>
        /// <param name="status"></param>
        public static void SetNewStatus(string status)
        {
            if (ActiveTask == null) { return; }
            ActiveTask.CurrentActivity = status;
            // Sets CurrentActivity and logs the status framed by dashes, for example Attaching
            // Database becomes ----------Attaching Database----------.
            WriteLogLine("----------" + status + "----------");
        }

        /// <summary>
        /// Attaches all MDFs from a given folder.
        /// </summary>
        /// <param name="parameter">Server connection, folder to attach and optional OverwriteBasePath. Set OverwriteBasePath to overwrite the MDF path, when the database file locations in the folder are not the same as seen by the server. Example: set to a remote path, when the database files are visible on the server instead of locally.</param>
        /// <param name="returnParameter">Return parameter, null on failure.</param>
        /// <returns>OperationResult containing the collected error messages, if any.</returns>
        public static OperationResult AttachFolder(AttachFolderParameter parameter, out AttachFolderReturnParameter returnParameter)
        {
            try
            {
                // Created before the folder check, so the missing-folder failure still returns a
                // non-null return parameter.
                returnParameter = new AttachFolderReturnParameter();

                SetNewStatus("Attaching Databases from folder");

                SqlConnection serverConnection = new SqlHelper().BuildSqlConnection(parameter.SqlServerConnection);
                Server server = new Server(new ServerConnection(serverConnection));
                string successful = "";

                if (!Directory.Exists(parameter.FolderToAttach))
                {
                    return new OperationResult(false, "Folder " + parameter.FolderToAttach + " does not exist!");
                }

                // Finds every .mdf file under the folder, in subfolders too. RelativePath is the
                // full path with the folder prefix, after AddTrailingSlashes, replaced away.
                foreach (var db in Directory.GetFiles(parameter.FolderToAttach, "*.mdf", SearchOption.AllDirectories).Select(x => new DatabaseFile(x, x.Replace(parameter.FolderToAttach.AddTrailingSlashes(), string.Empty))))
                {
                    bool isInSubdirectory = db.RelativePath.Contains('\\');
                    var databaseName = Path.GetFileNameWithoutExtension(db.FullPath);
                    StringCollection filesToAttach = [];
                    DatabaseFile logFile = null;

                    // A backslash left in the relative path means the file is in a subfolder, and
                    // the first folder name becomes the database name. For example,
                    // Sales\Sales_Data.mdf gives Sales, while Hr.mdf at the top level gives Hr.
                    if (isInSubdirectory)
                    {
                        databaseName = db.RelativePath.Split('\\').FirstOrDefault();
                    }
                    // Possible log files are tried in this order and the first one that exists
                    // wins. For D:\X\Sales_Data.mdf that is Sales_Data.ldf, Sales_Data_Log.ldf,
                    // Sales_Data_1.ldf, Sales_Data1.ldf, Sales_Log.ldf, then the uppercase _DATA
                    // to _LOG variant.
                    string possibleLogFilePath = new List<string>()
                            {
                                db.FullPath?.Replace(".mdf", ".ldf"),
                                db.FullPath?.Replace(".mdf", "_Log.ldf"),
                                db.FullPath?.Replace(".mdf", "_1.ldf"),
                                db.FullPath?.Replace(".mdf", "1.ldf"),
                                db.FullPath?.Replace("_Data", "_Log").Replace(".mdf", ".ldf"),
                                db.FullPath?.Replace("_DATA", "_LOG").Replace(".mdf", ".ldf")
                            }.FirstOrDefault(System.IO.File.Exists);

                    if (possibleLogFilePath != null)
                    {
                        logFile = new DatabaseFile(possibleLogFilePath, possibleLogFilePath.Replace(parameter.FolderToAttach.AddTrailingSlashes(), string.Empty));
                    }

                    if (logFile != null)
                    {
                        // With OverwriteBasePath, both files are named from that base plus their
                        // relative paths, as the server sees them. Otherwise the local full paths
                        // are passed.
                        if (!string.IsNullOrWhiteSpace(parameter.OverwriteBasePath))
                        {
                            filesToAttach.Add(Path.Combine(parameter.OverwriteBasePath, db.RelativePath));
                            filesToAttach.Add(Path.Combine(parameter.OverwriteBasePath, logFile.RelativePath));
                        }
                        else
                        {
                            filesToAttach.Add(db.FullPath);
                            filesToAttach.Add(logFile.FullPath);
                        }
                        try
                        {
                            SetNewStatus("Attaching Database " + databaseName);
                            // Each database attaches in its own try block, so a failure is
                            // recorded and the loop moves on to the next .mdf.
                            server.AttachDatabase(databaseName, filesToAttach);
                        }
                        catch (Exception ex)
                        {
                            string errorMessage = ex.GetMostInnerException()?.Message;
                            // An innermost message matching this exact text is recorded as already
                            // attached, not as an error. It is still added to the message text, so
                            // the overall result counts as unsuccessful.
                            if (errorMessage == "Cannot attach a database with the same name as an existing database.")
                            {
                                successful += $"Database {databaseName} already attached\n";
                            }
                            else
                            {
                                successful += $"Error attaching {databaseName} in Path {db.FullPath} with error {errorMessage}" + "\n";
                            }
                        }
                    }
                    else
                    {
                        // No log file found, so we try to attach the database without one
                        // and collect any failure message we get back.
                        OperationResult result = ZENSANIA.SqlServerAndDatabaseHelper.Helper.SqlHelper.AttachDatabaseWithoutLog(serverConnection, databaseName, (!string.IsNullOrWhiteSpace(parameter.OverwriteBasePath)) ? Path.Combine(parameter.OverwriteBasePath, db.RelativePath) : db.FullPath);
                        // The attach-without-log helper comes from the other helper namespace and
                        // is fully qualified, because the SqlHelper alias above points to this
                        // worker's own helper. It reports failure through its result, not by
                        // throwing.
                        if (!result.Successful)
                        {
                            successful += $"Error attaching {databaseName} in Path {db.FullPath} with error {result.ShortMessage} \n";

                        }


                    }
                }
                // The accumulated text holds every per-database message. The result is successful
                // only if that text is empty, and otherwise the text becomes the failure message.
                return string.IsNullOrWhiteSpace(successful) ? new OperationResult() : new OperationResult(false, successful);
            }
            catch (Exception exception)
            {
                returnParameter = null;
                return new OperationResult(exception);
            }
        }

        #endregion Methods

        #region Types

        /// <summary>
        /// Pairs a file's full path with its path relative to the folder being attached.
        /// AttachFolder uses the relative part to derive database names and to rebuild paths under
        /// OverwriteBasePath.
        /// </summary>
        public record DatabaseFile(string FullPath, string RelativePath);

        #endregion Types
    }
}
