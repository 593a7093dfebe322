/*
 * Serves as the SQL Server worker behind the database manager. Direct requests run synchronously
 * through SMO and SqlClient: attach, detach, delete and modify databases, list databases, tables,
 * columns and logins, read server details and scan file paths. Long-running work is queued as
 * tasks instead. Queued tasks share WaitingTasks, ActiveTask and FinishedTasks: AddTask appends a
 * task and calls DoWork, which starts a TaskWorker on a background task only when nothing is
 * active. WriteLogLine and SetNewStatus write into whichever task is active. Almost every public
 * method catches exceptions and turns them into an OperationResult instead of throwing.
 */
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using ToastNotifications.Messages;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using ToastNotifications.Lifetime;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.SqlWorker.Operations;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Model.MethodOptionClasses;
using ZENSANIA.DatabaseManager.SqlWorker.Mapper;
using ZENSANIA.SerializeHelper.Serializers;
using ZENSANIA.SerializeHelper.Model;
using ZENSANIA.FileManagementHelper.Helper;
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;
using Column = ZENSANIA.DatabaseManager.Contracts.Model.Column;
using Configuration = ZENSANIA.DatabaseManager.Contracts.Model.Configuration;
using DriveInfo = ZENSANIA.DatabaseManager.Contracts.Model.DriveInfo;
using SqlHelper = ZENSANIA.DatabaseManager.SqlWorker.Helper.SqlHelper;
using Table = ZENSANIA.DatabaseManager.Contracts.Model.Table;

namespace ZENSANIA.DatabaseManager.SqlWorker
{
    /// <summary>
    /// Implements both the request interface and ITaskRuntime. The runtime side is what DoWork
    /// hands to TaskWorker, so the task lists, ActiveTask and the logging helpers here are used by
    /// callers and by the background worker alike.
    /// </summary>
    public class DatabaseManagerService : IDatabaseManagerService, ITaskRuntime
    {
        /// <summary>
        /// Scanner for destination paths, used by the file-listing methods with the list that
        /// BuildDestinationPathList assembles.
        /// </summary>
        private readonly IFileDirectoryService _fileDirectoryService;

        /// <summary>
        /// The task currently handed to the worker. While it is non-null, DoWork returns at once,
        /// so new tasks only queue. WriteLogLine and SetNewStatus write nothing when it is null.
        /// </summary>
        public ITask ActiveTask { get; set; }
        /// <summary>
        /// Extra destination paths held on the service. BuildDestinationPathList falls back to them
        /// only when the caller passes no additional paths. The file-listing methods return this
        /// list unchanged as their server paths.
        /// </summary>
        public List<DestinationPath> AdditioDestinationPaths { get; set; }

        /// <summary>
        /// Projection of FinishedTasks through GetBaseTask, built fresh on every read. A null entry
        /// yields a null item rather than being dropped, unlike in GetConfigurationWorkerStatus.
        /// </summary>
        public List<TaskBase> FinishedTaskBases
        {
            get
            { return FinishedTasks.Select(GetBaseTask).ToList(); }
        }


        /// <summary>
        /// Tasks that have ended. DeleteDatabase and ModifyDatabase add their own task here, on
        /// success and on failure alike.
        /// </summary>
        public List<ITask> FinishedTasks { get; set; }

        /// <summary>
        /// Queue of submitted tasks; DoWork picks its first entry as ActiveTask.
        /// </summary>
        public List<ITask> WaitingTasks { get; set; }

        public DatabaseManagerService(IFileDirectoryService fileDirectoryService)
        {
            _fileDirectoryService = fileDirectoryService;
            // Both lists start empty so AddTask and the status projections work before any task
            // has arrived.
            WaitingTasks = new List<ITask>();
            FinishedTasks = new List<ITask>();
        }

        /// <summary>
        /// Appends the task and calls DoWork, so a task submitted while another is active only
        /// waits. A successful result means the task was queued, not that it finished. Exceptions
        /// from queuing or from starting work come back as a failed OperationResult.
        /// </summary>
        public OperationResult AddTask(ITask task)
        {
            try
            {
                // Guards against WaitingTasks having been set to null through its public setter.
                if (WaitingTasks == null) WaitingTasks = new List<ITask>();
                WaitingTasks.Add(task);
                DoWork();
                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Attaches one database under the requested name from the file paths given, used exactly
        /// as passed and in the order supplied. The return parameter is an empty object on success
        /// and null on failure.
        /// </summary>
        public OperationResult AttachDatabase(AttachDatabaseParameter attachDatabaseParameter,
            out AttachDatabaseReturnParameter attachDatabaseReturnParameter)
        {
            try
            {
                attachDatabaseReturnParameter = new AttachDatabaseReturnParameter();

                SetNewStatus("Attaching Database");
                var sqlConnection = new SqlHelper().BuildSqlConnection(attachDatabaseParameter.SqlServerConnection);
                var server = new Server(new ServerConnection(sqlConnection));
                var nextFilenames = new StringCollection();
                nextFilenames.AddRange(attachDatabaseParameter.DatabaseFiles);

                server.AttachDatabase(attachDatabaseParameter.DatabaseName, nextFilenames);
                return new OperationResult();
            }
            catch (Exception exception)
            {
                attachDatabaseReturnParameter = null;
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Reattaches every database described in a detach mapping of the kind DetachDatabase
        /// returns. A failing database is logged and marks the batch as failed, but the loop goes
        /// on with the remaining databases.
        /// </summary>
        public OperationResult BatchAttachDatabase(BatchAttachDatabaseParameter parameter,
            out BatchAttachDatabaseReturnParameter returnParameter)
        {
            try
            {
                returnParameter = new BatchAttachDatabaseReturnParameter();
                var successful = true;

                // A missing collection, a null list and an empty list all end here, before any
                // server connection is made.
                if (parameter.DetachedDatabasesCollection?.DetachedDatabases == null ||
                    !parameter.DetachedDatabasesCollection.DetachedDatabases.Any())
                {
                    return new OperationResult(false, "No databases given in mapping file");
                }

                foreach (var detachedDatabase in parameter.DetachedDatabasesCollection.DetachedDatabases)
                {
                    try
                    {
                        SetNewStatus("Attaching Database");
                        // A new connection and SMO server object are built for each database in
                        // the mapping, so every attach runs on its own server object.
                        var sqlConnection = new SqlHelper().BuildSqlConnection(parameter.SqlServerConnection);
                        var server = new Server(new ServerConnection(sqlConnection));
                        var databaseFilenames = new StringCollection();

                        // Relative paths from the mapping are rooted at LocalBasePath. For
                        // example, base D:\Restore and file Shop\Shop.mdf give
                        // D:\Restore\Shop\Shop.mdf. Data files come first and the optional log
                        // file is added last.
                        detachedDatabase.Files.ForEach(x =>
                            databaseFilenames.Add(Path.Combine(parameter.LocalBasePath, x.RelativePath)));
                        if (detachedDatabase.LogFile != null)
                        {
                            databaseFilenames.Add(Path.Combine(parameter.LocalBasePath,
                                detachedDatabase.LogFile.RelativePath));
                        }

                        server.AttachDatabase(detachedDatabase.Name, databaseFilenames);
                    }
                    catch (Exception exception)
                    {
                        // Only the exception message goes to the task log. The final result
                        // message does not name which database failed.
                        WriteLogLine($"Error attaching database {detachedDatabase.Name}:\n{exception.Message}");
                        successful = false;
                    }
                }

                return successful
                    ? new OperationResult()
                    : new OperationResult(false, "At least one database could not be attached!");
            }
            catch (Exception exception)
            {
                returnParameter = null;
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Creates folderName under the destination path's FullPath. Directory.CreateDirectory also
        /// creates missing parent folders and succeeds if the folder already exists, so only IO or
        /// permission errors reach the catch.
        /// </summary>
        public OperationResult CreateDirectory(DestinationPath destinationPath, string folderName)
        {
            try
            {
                Directory.CreateDirectory(Path.Combine(destinationPath.FullPath, folderName));
                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(false, $"Error creating folder{folderName}." + exception.Message, "",
                    exception);
            }
        }

        /// <summary>
        /// Drops a database and, when its files sit in a folder named after it, removes that folder
        /// through the server too. The task is recorded in FinishedTasks whether the drop works or
        /// not, with its state and log set to match.
        /// </summary>
        public OperationResult DeleteDatabase(DeleteDatabaseTask deleteDatabaseTask)
        {
            try
            {
                var sqlConnection = new SqlHelper().BuildSqlConnection(deleteDatabaseTask.ServerSetting);
                var server = new Server(new ServerConnection(sqlConnection));
                deleteDatabaseTask.ExecutionTime = DateTime.Now;
                deleteDatabaseTask.TaskState = TaskState.Successful;
                deleteDatabaseTask.TaskLog = deleteDatabaseTask.TaskLog + "Deleting database " +
                                             deleteDatabaseTask.DatabaseName + ".";

                // The primary file path has to be read before KillDatabase, because afterwards the
                // database no longer exists on the server.
                var filepath = server.Databases[deleteDatabaseTask.DatabaseName].PrimaryFilePath;
                server.KillDatabase(deleteDatabaseTask.DatabaseName);
                // The folder is removed only when its own name equals the database name, so a shared
                // data directory such as the server default is not deleted with it.
                if (string.Equals(Path.GetFileName(filepath.TrimEnd('\\', '/')), deleteDatabaseTask.DatabaseName,
                        StringComparison.OrdinalIgnoreCase))
                {
                    // Example: PrimaryFilePath D:\SQL\Shop\ trims to D:\SQL\Shop, whose last
                    // segment Shop matches database Shop, so the folder is deleted. D:\SQL\DATA
                    // for database Shop keeps its folder. The path goes through AddSlash and is
                    // handed to DeleteFolder together with the SQL connection.
                    new SqlHelper().DeleteFolder(sqlConnection, Helper.Extensions.AddSlash(filepath));
                }

                FinishedTasks.Add(deleteDatabaseTask);
                return new OperationResult();
            }
            catch (Exception exception)
            {
                // TaskState is overwritten to Failed here, so the Successful value assigned before
                // the drop does not survive an error.
                deleteDatabaseTask.TaskState = TaskState.Failed;
                deleteDatabaseTask.TaskLog = deleteDatabaseTask.TaskLog + "Error deleting Database:\n" +
                                             exception.GetAllExceptionmessages();
                FinishedTasks.Add(deleteDatabaseTask);
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Deletes a directory by PathToFile or a file by GetCompletePath, chosen by Type. Any
        /// other type falls through to success with nothing deleted. Directory.Delete is called
        /// without the recursive flag, so a non-empty directory throws and comes back as a failed
        /// result naming the type and file name.
        /// </summary>
        public OperationResult DeleteFile(DestinationPath destinationPath, ManagedFile file)
        {
            try
            {
                if (file.Type == ManagedFileType.Directory)
                {
                    System.IO.Directory.Delete(file.PathToFile);
                }

                if (file.Type == ManagedFileType.File)
                {
                    System.IO.File.Delete(file.GetCompletePath());
                }

                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(false, $"Error deleting {file.Type} {file.FileName}. {exception.Message}", "",
                    exception);
            }
        }

        /// <summary>
        /// Detaches each requested database and returns the mappings that BatchAttachDatabase can
        /// later read. Names the server does not know are logged and skipped without marking the
        /// batch as failed. An exception on one database marks it failed, and the loop continues.
        /// </summary>
        public OperationResult DetachDatabase(DetachDatabaseParameter parameter,
            out DetachDatabaseReturnParameter returnParameter)
        {
            try
            {
                returnParameter = new DetachDatabaseReturnParameter();

                SetNewStatus("Detaching Databases");
                var sqlConnection = new SqlHelper().BuildSqlConnection(parameter.SqlServerConnection);
                var server = new Server(new ServerConnection(sqlConnection));
                var detachedDatabases = new List<DetachedDatabase>();
                var successful = true;

                foreach (var database in parameter.SqlDatabases)
                {
                    try
                    {
                        if (!server.Databases.Contains(database.Name))
                        {
                            WriteLogLine($"Database {database.Name} could not be found! Continuing...");
                        }
                        else
                        {
                            // The helper performs the detach and describes the resulting files.
                            // Only databases that reach this point appear in the returned
                            // collection.
                            var detachedDatabase = new SqlHelper().DetacheDatabase(server, database);
                            detachedDatabases.Add(detachedDatabase);

                            WriteLogLine($"Database {database.Name} successfuly detached...");
                        }
                    }
                    catch (Exception exception)
                    {
                        WriteLogLine($"Error detaching Database {database.Name}:\n{exception.Message}");
                        successful = false;
                    }
                }

                // The collection is filled even when some detaches failed, so the caller keeps the
                // mappings for every database that was detached.
                returnParameter.DatabaseMappings = new DetachedDatabasesCollection(detachedDatabases);

                return successful
                    ? new OperationResult()
                    : new OperationResult(false, "Error detaching at least one database!");
            }
            catch (Exception exception)
            {
                returnParameter = null;
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Lists SQL Server instances found by SMO enumeration. The false argument asks for
        /// network-wide enumeration rather than local instances only.
        /// </summary>
        public OperationResult DiscoverSqlServers(DiscoverSqlServersParameter discoverSqlServersParameter,
            out DiscoverSqlServersReturnParameter discoverSqlServersReturnParameter)
        {
            try
            {
                discoverSqlServersReturnParameter = new DiscoverSqlServersReturnParameter();
                var serverTable = SmoApplication.EnumAvailableSqlServers(false);
                foreach (DataRow serverRow in serverTable.Rows)
                {
                    // A default instance, reported as MSSQLSERVER or with an empty instance name,
                    // is addressed by server name alone. A named instance becomes server\instance;
                    // for example, HOST and SQLEXPRESS give HOST\SQLEXPRESS. IsLocal is read
                    // through its string form and converted with Convert.ToBoolean.
                    discoverSqlServersReturnParameter.DiscoveredServers.Add(new SQLServerConnection()
                    {
                        Name = serverRow["Name"].ToString(),
                        ServerAdress = serverRow["Instance"].ToString() == "MSSQLSERVER" ||
                                       serverRow["Instance"].ToString() == ""
                            ? serverRow["Server"].ToString()
                            : $"{serverRow["Server"]}\\{serverRow["Instance"]}",
                        IsOnLocalhost = Convert.ToBoolean(serverRow["IsLocal"].ToString())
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

        /// <summary>
        /// Returns immediately while ActiveTask is set. Otherwise the first waiting task becomes
        /// active, and a TaskWorker is started with this service as its runtime. The task is read
        /// with First and not removed from WaitingTasks here. First throws on an empty queue, which
        /// AddTask's catch turns into a failed result.
        /// </summary>
        public void DoWork()
        {
            if (ActiveTask != null)
            {
                return;
            }

            ActiveTask = WaitingTasks.First();

            // The returned task is discarded, so this call does not wait, and exceptions inside
            // the worker do not reach the caller.
            _ = Task.Factory.StartNew(() =>
            {
                var taskWorker = new TaskWorker(this);
                taskWorker.DoWork();
            });
        }

        /// <summary>
        /// Runs an arbitrary query against one database and fills a DataTable with the rows it
        /// returns. The connection is built for that database with a commandTimeout of 3600. The
        /// adapter and connection are closed on both the success and the failure path.
        /// </summary>
        public OperationResult ExecuteQuery(SQLServerConnection serverConnection, SqlDatabase database, string query,
            out DataTable dataTable)
        {
            dataTable = null;
            SqlConnection sqlConnection = null;
            SqlDataAdapter adapter = null;
            try
            {
                sqlConnection =
                    new SqlHelper().BuildSqlConnection(serverConnection, database.Name, false, commandTimeout: 3600);
                var command = new SqlCommand(query, sqlConnection);

                sqlConnection.Open();

                adapter = new SqlDataAdapter(command);
                dataTable = new DataTable();
                adapter.Fill(dataTable);

                sqlConnection.Close();
                adapter.Dispose();

                return new OperationResult();
            }
            catch (Exception exception)
            {
                // On failure, dataTable may already hold an empty or partly filled table, because
                // it is created before Fill. Callers should rely on the result, not on dataTable.
                sqlConnection?.Close();
                adapter?.Dispose();
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Describes the columns of one table, looked up through FindSmoTable so that
        /// schema-qualified names such as [sales].[Orders] resolve. An unknown table leaves columns
        /// null but still returns success. ColumnType joins the SMO type name and maximum length,
        /// for example nvarchar (50).
        /// </summary>
        public OperationResult GetAllColums(SQLServerConnection serverConnection, SqlDatabase database, Table table,
            out List<Column> columns)
        {
            columns = null;

            try
            {
                var sqlConnection = new SqlHelper().BuildSqlConnection(serverConnection);
                var server = new Server(new ServerConnection(sqlConnection));

                var smoColumns = FindSmoTable(server.Databases[database.Name], table.TableName)?.Columns;
                if (smoColumns != null)
                {
                    columns = new List<Column>();
                    foreach (Microsoft.SqlServer.Management.Smo.Column column in smoColumns)
                    {
                        columns.Add(new Column()
                        {
                            ColumnName = column.Name,
                            ColumnType = $"{column.DataType.Name} ({column.DataType.MaximumLength})",
                            Nullable = column.Nullable,
                            IsPrimaryKey = column.InPrimaryKey
                        });
                    }
                }

                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Lists every database in the server's collection, system databases included. Each detail
        /// field is copied only when its flag appears in databaseDetails; the others keep their
        /// defaults. AssignedToUser is set only when forUser has text, and it is true when that
        /// name is among the database's users.
        /// </summary>
        public OperationResult GetAllDatabases(SQLServerConnection serverConnection,
            List<SqlDatabaseDetails> databaseDetails, out List<SqlDatabase> databases, String forUser)
        {
            databases = null;

            try
            {
                var sqlConnection = new SqlHelper().BuildSqlConnection(serverConnection, commandTimeout: 60);
                var server = new Server(new ServerConnection(sqlConnection));

                if (server.Databases != null)
                {
                    databases = new List<SqlDatabase>();
                    foreach (Database database in server.Databases)
                    {
                        var nextDatabase = new SqlDatabase()
                            {Name = database.Name};
                        if (!string.IsNullOrWhiteSpace(forUser))
                            nextDatabase.AssignedToUser = database.Users.Contains(forUser);

                        if (databaseDetails.Contains(SqlDatabaseDetails.Owner))
                        {
                            nextDatabase.Owner = database.Owner;
                        }

                        if (databaseDetails.Contains(SqlDatabaseDetails.Size))
                        {
                            nextDatabase.Size = database.Size;
                        }

                        if (databaseDetails.Contains(SqlDatabaseDetails.ActiveConnections))
                        {
                            nextDatabase.ActiveConnections = database.ActiveConnections;
                        }

                        if (databaseDetails.Contains(SqlDatabaseDetails.Version))
                        {
                            nextDatabase.Version = database.Version;
                        }

                        if (databaseDetails.Contains(SqlDatabaseDetails.AutoShrink))
                        {
                            nextDatabase.AutoShrink = database.AutoShrink;
                        }

                        if (databaseDetails.Contains(SqlDatabaseDetails.Encryption))
                        {
                            nextDatabase.EncryptionEnabled = database.EncryptionEnabled;
                        }

                        if (databaseDetails.Contains(SqlDatabaseDetails.IsAccessible))
                        {
                            nextDatabase.IsAccessible = database.IsAccessible;
                        }

                        if (databaseDetails.Contains(SqlDatabaseDetails.CreateDate))
                        {
                            nextDatabase.CreateDate = database.CreateDate;
                        }

                        if (databaseDetails.Contains(SqlDatabaseDetails.PrimaryFilePath))
                        {
                            nextDatabase.PrimaryFilePath = database.PrimaryFilePath;
                        }

                        databases.Add(nextDatabase);
                    }
                }

                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Returns one SqlUser per server login, carrying only the login name. The list is null on
        /// failure.
        /// </summary>
        public OperationResult GetAllSqlUsers(SQLServerConnection serverConnection, out List<SqlUser> sqlUsers)
        {
            try
            {
                sqlUsers = new List<SqlUser>();
                var sqlConnection = new SqlHelper().BuildSqlConnection(serverConnection);
                var server = new Server(new ServerConnection(sqlConnection));
                foreach (Login login in server.Logins)
                {
                    sqlUsers.Add(new SqlUser() {Username = login.Name});
                }

                return new OperationResult();
            }
            catch (Exception exception)
            {
                sqlUsers = null;
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Lists the tables of one database, with record count and size only when advancedOptions
        /// asks for them. Names in the dbo schema are reduced to the bare name: [dbo].[Orders]
        /// becomes Orders. Other schemas keep the bracketed form, which FindSmoTable can parse
        /// back.
        /// </summary>
        public OperationResult GetAllTables(SQLServerConnection serverConnection, SqlDatabase database,
            out List<Table> tables, GetAllTablesAdvancedOptions advancedOptions)
        {
            tables = null;

            try
            {
                var sqlConnection = new SqlHelper().BuildSqlConnection(serverConnection);
                var server = new Server(new ServerConnection(sqlConnection));

                var smoTables = server.Databases[database.Name].Tables;
                if (smoTables != null)
                {
                    tables = new List<Table>();
                    foreach (Microsoft.SqlServer.Management.Smo.Table smoTable in smoTables)
                    {
                        var name = smoTable.ToString();
                        if (name.StartsWith("[dbo].["))
                        {
                            name = name.Replace("[dbo].[", "").Replace("]", "");
                        }

                        var table = new Table() {TableName = name};

                        if (advancedOptions.IncludeRecordCount)
                            table.Records = smoTable.RowCount;
                        if (advancedOptions.IncludeTableSize)
                            table.Size = Convert.ToInt64(smoTable.DataSpaceUsed * 1024.0);

                        tables.Add(table);
                    }
                }

                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Builds a snapshot of the active, waiting and finished tasks as TaskBase objects. Null
        /// lists give empty lists, and null entries are filtered out, unlike in FinishedTaskBases.
        /// GetServerStatus serializes this snapshot.
        /// </summary>
        public ConfigurationWorkerStatus GetConfigurationWorkerStatus()
        {
            var configurationWorkerStatus = new ConfigurationWorkerStatus()
            {
                ActiveTask = GetBaseTask(ActiveTask)
            };
            configurationWorkerStatus.TaskWaiting =
                WaitingTasks?.Select(GetBaseTask).ToList().Where(x => x != null).ToList() ??
                new List<TaskBase>();
            configurationWorkerStatus.TaskFinished =
                FinishedTasks?.Select(GetBaseTask).ToList().Where(x => x != null).ToList() ??
                new List<TaskBase>();

            return configurationWorkerStatus;
        }

        /// <summary>
        /// Maps one database to SqlDatabaseInfos through DatabaseMapper. A null selection fails
        /// with a message. A name the server does not have returns success with a null result.
        /// </summary>
        public OperationResult GetDetailedDatabaseInfos(SQLServerConnection serverConnection, SqlDatabase sqlDatabase,
            out SqlDatabaseInfos sqlDatabaseDetails)
        {
            sqlDatabaseDetails = null;
            try
            {
                if (sqlDatabase == null)
                {
                    return new OperationResult(false, "No Database selected");
                }

                SqlConnection sqlConnection = new SqlHelper().BuildSqlConnection(serverConnection, commandTimeout: 5);
                Server server = new Server(new ServerConnection(sqlConnection));

                if (server.Databases.Contains(sqlDatabase.Name))
                {
                    var smoDatabase = server.Databases[sqlDatabase.Name];
                    sqlDatabaseDetails = DatabaseMapper.ToSqlDatabaseInfos(smoDatabase);
                }

                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Collects server-wide facts through SMO and two SqlHelper queries. SMO reports
        /// PhysicalMemory in megabytes and PhysicalMemoryUsageInKB in kilobytes, and both are
        /// scaled to bytes; for example, 16384 MB gives 17179869184.
        /// </summary>
        public OperationResult GetDetailedSqlServerInfos(SQLServerConnection serverConnection,
            out DetailedSqlServerInfo sqlServerInfo)
        {
            sqlServerInfo = null;
            try
            {
                var sqlConnection = new SqlHelper().BuildSqlConnection(serverConnection, commandTimeout: 5);
                var server = new Server(new ServerConnection(sqlConnection));
                var sqlHelper = new SqlHelper();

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
                    PhysicalMemoryUsageBySqlServer = Convert.ToInt64(server.PhysicalMemoryUsageInKB * 1024L),
                    Status = server.Status.ToString()
                };

                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Reads one login's details. The disabled, locked, password-expiry and policy fields are
        /// filled only for SQL logins and stay null for every other login type, so null there means
        /// "not applicable" rather than false. A login name the server lacks gives success with a
        /// null result.
        /// </summary>
        public OperationResult GetDetailedSqlUserInfos(SQLServerConnection serverConnection, SqlUser sqlUser,
            out SqlUserInfo sqlUserInfo)
        {
            sqlUserInfo = null;
            try
            {
                if (sqlUser == null)
                {
                    return new OperationResult(false, "No SQL User selected");
                }

                SqlConnection sqlConnection = new SqlHelper().BuildSqlConnection(serverConnection, commandTimeout: 5);
                Server server = new Server(new ServerConnection(sqlConnection));

                if (server.Logins.Contains(sqlUser.Username))
                {
                    var login = server.Logins[sqlUser.Username];
                    sqlUserInfo = new SqlUserInfo()
                    {
                        ID = login.ID,
                        CreateDate = login.CreateDate,
                        IsDisabled = login.LoginType == LoginType.SqlLogin ? login.IsDisabled : null,
                        IsLocked = login.LoginType == LoginType.SqlLogin ? login.IsLocked : null,
                        Language = login.Language,
                        IsPasswordExpired = login.LoginType == LoginType.SqlLogin ? login.IsPasswordExpired : null,
                        LoginType = login.LoginType.ToString(),
                        Username = login.Name,
                        PasswordExpirationEnabled =
                            login.LoginType == LoginType.SqlLogin ? login.PasswordExpirationEnabled : null,
                        PasswordPolicyEnforced = login.LoginType == LoginType.SqlLogin
                            ? login.PasswordPolicyEnforced
                            : null
                    };
                }

                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Scans the configuration's destination paths plus the extra paths and merges the files
        /// found. The async scan is waited on through GetAwaiter().GetResult(), so the call blocks,
        /// and a failure arrives as the original exception rather than an AggregateException.
        /// serverPaths is always AdditioDestinationPaths, even when the configuration is null.
        /// </summary>
        public OperationResult GetDirectoriesWithFiles(Configuration configuration,
            out List<ManagedFile> managedFiles,
            out List<DestinationPath> serverPaths, List<DestinationPath> additionalPaths,
            out Dictionary<string, Exception> errors)
        {
            managedFiles = new List<ManagedFile>();
            serverPaths = AdditioDestinationPaths;
            errors = null;
            try
            {
                if (configuration == null)
                {
                    return new OperationResult(false, "No server passed");
                }

                var searchPaths = BuildDestinationPathList(configuration, additionalPaths);

                var scanResults = _fileDirectoryService
                    .ScanDestinationPathsAsync(searchPaths, CancellationToken.None)
                    .GetAwaiter()
                    .GetResult();

                // errors stays null when no scan reported an error.
                managedFiles = MergeScanResults(scanResults, out errors);

                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Tests a connection and gathers a server overview: user databases with snapshot details,
        /// drives, version, compatibility level, edition and data path. Each step appends a log
        /// entry, and the log list goes back inside the OperationResult on success and on failure.
        /// The out value is created before the try, so even after a failure the caller gets the
        /// connection fields back.
        /// </summary>
        public OperationResult GetSqlServerInfos(SQLServerConnection serverConnectionString,
            out SqlServerInfo sqlServerInfo)
        {
            var logs = new List<LogEntry>();
            sqlServerInfo = new SqlServerInfo()
            {
                SqlDatabases = new List<SqlDatabase>(),
                DriveInfos = new List<DriveInfo>(),
                ServerAdress = serverConnectionString.ServerAdress,
                Name = serverConnectionString.Name,
                SqlUsername = serverConnectionString.SqlUsername,
                SqlPassword = serverConnectionString.SqlPassword,
                IntegratedSecurity = serverConnectionString.IntegratedSecurity
            };

            try
            {
                logs.Add(new LogEntry(LogEntry.LogType.Info,
                    $"Starting connection to SQL Server: {serverConnectionString.ServerAdress}"));
                logs.Add(new LogEntry(LogEntry.LogType.Info,
                    $"Authentication: {(serverConnectionString.IntegratedSecurity ? "Windows Authentication" : $"SQL Authentication (User: {serverConnectionString.SqlUsername})")}"));
                logs.Add(new LogEntry(LogEntry.LogType.Info, "Building connection string..."));

                var sqlConnection = new SqlHelper().BuildSqlConnection(serverConnectionString, commandTimeout: 5);

                logs.Add(new LogEntry(LogEntry.LogType.Info, "Creating SMO server connection..."));

                var server = new Server(new ServerConnection(sqlConnection));

                logs.Add(new LogEntry(LogEntry.LogType.Info,
                    $"Connected to server. Version: {server.VersionString}, Edition: {server.Edition}"));

                logs.Add(new LogEntry(LogEntry.LogType.Info, "Enumerating databases..."));

                // Both snapshot maps are read before the enumeration, each through its own master
                // connection. An error in either one fails the whole call.
                var snapshotSourcesByName = GetSnapshotSources(serverConnectionString);
                var snapshotSizesByName = GetSnapshotActualSizes(serverConnectionString);
                var userDatabaseCount = 0;

                foreach (Database database in server.Databases)
                {
                    // The four system databases are skipped, so both the count and the returned
                    // list cover user databases only.
                    if (database.Name is "master" or "model" or "msdb" or "tempdb") continue;

                    // Databases absent from the snapshot map get a null source name, which makes
                    // isSnapshot false.
                    snapshotSourcesByName.TryGetValue(database.Name, out var sourceDatabaseName);
                    var isSnapshot = !string.IsNullOrWhiteSpace(sourceDatabaseName);
                    double databaseSize = 0;

                    // An inaccessible database keeps size 0 and gets a default CreateDate, a null
                    // path and a null compatibility level. Those SMO properties are read only when
                    // the database is accessible.
                    if (database.IsAccessible)
                    {
                        // A snapshot uses the measured size from the helper when one exists.
                        // Otherwise SMO Size, which is in megabytes, is scaled to bytes; for
                        // example, 2.5 gives 2621440.
                        if (isSnapshot && snapshotSizesByName.TryGetValue(database.Name, out var snapshotActualSize))
                        {
                            databaseSize = snapshotActualSize;
                        }
                        else
                        {
                            databaseSize = database.Size * 1024 * 1024;
                        }
                    }

                    sqlServerInfo.SqlDatabases.Add(new SqlDatabase()
                    {
                        Name = database.Name,
                        IsAccessible = database.IsAccessible,
                        CreateDate = database.IsAccessible ? database.CreateDate : new DateTime(),
                        PrimaryFilePath = database.IsAccessible ? database.PrimaryFilePath : null,
                        Size = databaseSize,
                        IsSnapshot = isSnapshot,
                        SourceDatabaseName = sourceDatabaseName,
                        CompatibilityLevel = database.IsAccessible
                            ? (int?)database.CompatibilityLevel
                            : null
                    });
                    userDatabaseCount++;
                }

                logs.Add(new LogEntry(LogEntry.LogType.Info, $"Found {userDatabaseCount} user databases"));
                logs.Add(new LogEntry(LogEntry.LogType.Info, "Retrieving server disk information..."));
                var sqlHelper = new SqlHelper();
                // Each helper query here builds a new connection from the settings without the
                // short commandTimeout used for the SMO connection.
                sqlServerInfo.DriveInfos =
                    sqlHelper.GetServerDiscsSpaces(sqlHelper.BuildSqlConnection(serverConnectionString));

                sqlServerInfo.AllDrives =
                    sqlHelper.GetAllServerDiscsFreeSpaces(sqlHelper.BuildSqlConnection(serverConnectionString));
                sqlServerInfo.SqlServerVersion = server.Version.ToSqlServerVersion().ToVersionName();
                sqlServerInfo.CurrentCompatibilityLevel = GetServerCompatibilityLevel(server);
                sqlServerInfo.Edition = server.Edition;
                // The flag is a case-insensitive match on the word express, so an edition string
                // such as Express Edition (64-bit) sets it.
                sqlServerInfo.IsExpressEdition =
                    sqlServerInfo.Edition.ToLowerInvariant().Contains("express");
                sqlServerInfo.DatabasesPath =
                    sqlHelper.GetServerDatabasesPath(sqlHelper.BuildSqlConnection(serverConnectionString));

                logs.Add(new LogEntry(LogEntry.LogType.Success, "Connection successful"));

                return new OperationResult(logs);
            }
            catch (Exception exception)
            {
                logs.Add(new LogEntry(LogEntry.LogType.Error, $"Connection failed: {exception.Message}"));

                if (exception.InnerException != null)
                {
                    logs.Add(new LogEntry(LogEntry.LogType.Error,
                        $"Inner exception: {exception.InnerException.Message}"));
                }

                return new OperationResult(false, "Could not connect to server " + serverConnectionString.Name, "",
                    exception, logs);
            }
        }

        /// <summary>
        /// Maps each database snapshot's name to its source database name by joining sys.databases
        /// to itself on source_database_id. Keys compare case-insensitively, so GetSqlServerInfos
        /// finds a snapshot whatever the casing of the SMO name. The query runs against master with
        /// a CommandTimeout of 30.
        /// </summary>
        private Dictionary<string, string> GetSnapshotSources(SQLServerConnection serverConnection)
        {
            var snapshotSourcesByName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using var masterConnection =
                new SqlHelper().BuildSqlConnection(serverConnection, "master", false, commandTimeout: 5);
            using var command = new SqlCommand(
                "SELECT snapshot.name, source.name\r\nFROM sys.databases AS snapshot\r\nINNER JOIN sys.databases AS source ON snapshot.source_database_id = source.database_id\r\nWHERE snapshot.source_database_id IS NOT NULL",
                masterConnection) {CommandTimeout = 30};
            masterConnection.Open();
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                snapshotSourcesByName[reader.GetString(0)] = reader.GetString(1);
            }

            return snapshotSourcesByName;
        }

        /// <summary>
        /// Opens a master connection and lets SnapshotOperationHelper measure the snapshot sizes.
        /// The connection is disposed when the method returns, after the helper has finished.
        /// </summary>
        private Dictionary<string, long> GetSnapshotActualSizes(SQLServerConnection serverConnection)
        {
            using var masterConnection =
                new SqlHelper().BuildSqlConnection(serverConnection, "master", false, commandTimeout: 5);
            masterConnection.Open();
            return SnapshotOperationHelper.GetSnapshotActualSizes(masterConnection);
        }

        /// <summary>
        /// Applies up to three changes in a fixed order: rename, then online or offline state, then
        /// compatibility level. Each change is skipped when its field is null, and the
        /// compatibility change is also skipped when the level already matches. The task lands in
        /// FinishedTasks on both paths, with TaskState and TaskLog set to match.
        /// </summary>
        public OperationResult ModifyDatabase(ModifyDatabaseTask modifyDatabaseTask)
        {
            try
            {
                SetNewStatus("Modifying Database");
                var sqlHelper = new SqlHelper();
                var sqlConnection = sqlHelper.BuildSqlConnection(modifyDatabaseTask.ServerSetting);
                var server = new Server(new ServerConnection(sqlConnection));
                modifyDatabaseTask.ExecutionTime = DateTime.Now;

                var database = server.Databases[modifyDatabaseTask.DatabaseName];

                if (modifyDatabaseTask.NewDatabaseName != null)
                {
                    modifyDatabaseTask.TaskLog = modifyDatabaseTask.TaskLog + "Modifying database name from " +
                                                 database.Name + " to " + modifyDatabaseTask.NewDatabaseName;
                    // Other sessions on the database are ended first so the rename is not blocked
                    // by other users. Refresh then reloads the object, so later log lines show the
                    // new name.
                    server.KillAllProcesses(database.Name);
                    database.Rename(modifyDatabaseTask.NewDatabaseName);
                    database.Refresh();
                }

                if (modifyDatabaseTask.Online.HasValue)
                {
                    if (modifyDatabaseTask.Online.Value)
                    {
                        modifyDatabaseTask.TaskLog = modifyDatabaseTask.TaskLog + "Setting Database " + database.Name +
                                                     " online";
                        database.SetOnline();
                    }
                    else
                    {
                        modifyDatabaseTask.TaskLog = modifyDatabaseTask.TaskLog + "Setting Database " + database.Name +
                                                     " offline";
                        database.SetOffline();
                    }
                }

                if (modifyDatabaseTask.CompatibilityLevel.HasValue &&
                    (int)database.CompatibilityLevel != modifyDatabaseTask.CompatibilityLevel.Value)
                {
                    // The integer must be a defined SMO CompatibilityLevel value: 150 maps to
                    // Version150, while 155 throws, and the catch records the task as failed.
                    if (!Enum.IsDefined(typeof(CompatibilityLevel), modifyDatabaseTask.CompatibilityLevel.Value))
                    {
                        throw new ArgumentOutOfRangeException(nameof(modifyDatabaseTask.CompatibilityLevel),
                            "Invalid compatibility level provided.");
                    }

                    modifyDatabaseTask.TaskLog += $"Changing compatibility level for {database.Name} to {modifyDatabaseTask.CompatibilityLevel.Value}.";
                    database.CompatibilityLevel = (CompatibilityLevel)modifyDatabaseTask.CompatibilityLevel.Value;
                    // Alter sends the changed level to the server; without it, the change would
                    // stay only on the SMO object.
                    database.Alter();
                    database.Refresh();
                }

                FinishedTasks.Add(modifyDatabaseTask);
                modifyDatabaseTask.TaskState = TaskState.Successful;
                return new OperationResult();
            }
            catch (Exception exception)
            {
                modifyDatabaseTask.TaskState = TaskState.Failed;
                modifyDatabaseTask.TaskLog += exception.GetAllExceptionmessages();
                FinishedTasks.Add(modifyDatabaseTask);
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Writes only the backup directory from the given info back to the server through Alter.
        /// Every other field in sqlServerInfo is ignored.
        /// </summary>
        public OperationResult ModifySqlServerSettings(SQLServerConnection serverConnection,
            DetailedSqlServerInfo sqlServerInfo)
        {
            try
            {
                if (sqlServerInfo == null)
                {
                    return new OperationResult(false, "No Database selected");
                }

                SqlConnection sqlConnection = new SqlHelper().BuildSqlConnection(serverConnection, commandTimeout: 5);
                Server server = new Server(new ServerConnection(sqlConnection));

                server.BackupDirectory = sqlServerInfo.BackupDirectory;

                server.Alter();

                return new OperationResult();
            }
            catch (Exception exception)
            {
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Copies the common task fields into a plain TaskBase for status reporting and
        /// serialization. A null task gives null.
        /// </summary>
        private TaskBase GetBaseTask(ITask activeTask)
        {
            if (activeTask == null) return null;

            return new TaskBase()
            {
                Id = activeTask.Id,
                TaskType = activeTask.TaskType,
                TaskDescription = activeTask.TaskDescription,
                TaskState = activeTask.TaskState,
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
                TempPath = activeTask.TempPath
            };
        }

        /// <summary>
        /// Resolves a table name in SMO. A bracketed, schema-qualified name is split at the first
        /// ].[: for [sales].[Orders] the separator is 6, the name is Orders (from index 9, length
        /// 6) and the schema is sales. Any other name is looked up by name alone.
        /// </summary>
        private static Microsoft.SqlServer.Management.Smo.Table FindSmoTable(Database smoDatabase, string tableName)
        {
            if (tableName != null && tableName.StartsWith("[") && tableName.EndsWith("]"))
            {
                var separator = tableName.IndexOf("].[", StringComparison.Ordinal);
                if (separator > 0)
                {
                    return smoDatabase.Tables[tableName.Substring(separator + 3, tableName.Length - separator - 4),
                        tableName.Substring(1, separator - 1)];
                }
            }

            return smoDatabase.Tables[tableName];
        }

        /// <summary>
        /// Passes the server version, or null when the server is null, to the ToCompatibilityLevel
        /// extension.
        /// </summary>
        private static int? GetServerCompatibilityLevel(Server server)
        {
            return (server?.Version).ToCompatibilityLevel();
        }

        /// <summary>
        /// Writes the line to the console and appends it to the active task's log. With no active
        /// task, nothing is written anywhere.
        /// </summary>
        public void WriteLogLine(string logEntry)
        {
            if (ActiveTask == null) return;
            Console.WriteLine(logEntry);
            ActiveTask.TaskLog = ActiveTask.TaskLog + logEntry + Environment.NewLine;
        }

        /// <summary>
        /// Sets the active task's current activity and adds a dashed header line to its log, for
        /// example ----------Attaching Database----------.
        /// </summary>
        public void SetNewStatus(string status)
        {
            if (ActiveTask == null) return;
            ActiveTask.CurrentActivity = status;
            WriteLogLine("----------" + status + "----------");
        }

        /// <summary>
        /// Attaches every .mdf found under a folder and its subfolders, pairing each with a log
        /// file when one of several name patterns exists. Errors are collected into one text and do
        /// not stop the loop. The result is successful only when that text stays empty, and the
        /// return parameter stays an empty object.
        /// </summary>
        public OperationResult AttachFolder(AttachFolderParameter parameter,
            out AttachFolderReturnParameter returnParameter)
        {
            try
            {
                returnParameter = new AttachFolderReturnParameter();

                SetNewStatus("Attaching Databases from folder");
                var sqlConnection = new SqlHelper().BuildSqlConnection(parameter.SqlServerConnection);
                var server = new Server(new ServerConnection(sqlConnection));
                var exstatus = "";

                if (!Directory.Exists(parameter.FolderToAttach))
                {
                    return new OperationResult(false, $"Folder {parameter.FolderToAttach} does not exist!");
                }

                // RelativePath is the full path with the folder prefix removed, the prefix being
                // the folder as returned by AddTrailingSlashes. It is the part later combined with
                // OverwriteBasePath.
                foreach (var databaseFile in Directory
                             .GetFiles(parameter.FolderToAttach, "*.mdf", SearchOption.AllDirectories)
                             .Select(x => new DatabaseFile(x,
                                 x.Replace(parameter.FolderToAttach.AddTrailingSlashes(), string.Empty))))
                {
                    var containsRelativePath = databaseFile.RelativePath.Contains('\\');
                    var databaseName = Path.GetFileNameWithoutExtension(databaseFile.FullPath);
                    var databaseFilesCollection = new StringCollection();
                    DatabaseFile logFile = null;

                    // A file in a subfolder takes the first folder name as its database name:
                    // Shop\Data\main.mdf attaches as Shop. A file directly in the folder uses its
                    // own name without the extension.
                    if (containsRelativePath)
                        databaseName = databaseFile.RelativePath.Split('\\').FirstOrDefault();

                    // The candidates are tried in this order, and the first one that exists wins.
                    // For D:\In\Shop_Data.mdf they are Shop_Data.ldf, Shop_Data_Log.ldf,
                    // Shop_Data_1.ldf, Shop_Data1.ldf, Shop_Log.ldf, and Shop_Data.ldf again,
                    // because the match on _DATA is case-sensitive and finds nothing.
                    var possibleLogPaths = new List<string>
                    {
                        databaseFile.FullPath?.Replace(".mdf", ".ldf"),
                        databaseFile.FullPath?.Replace(".mdf", "_Log.ldf"),
                        databaseFile.FullPath?.Replace(".mdf", "_1.ldf"),
                        databaseFile.FullPath?.Replace(".mdf", "1.ldf"),
                        databaseFile.FullPath?.Replace("_Data", "_Log").Replace(".mdf", ".ldf"),
                        databaseFile.FullPath?.Replace("_DATA", "_LOG").Replace(".mdf", ".ldf"),
                    };

                    var logFileFullPath = possibleLogPaths.FirstOrDefault(File.Exists);

                    if (logFileFullPath != null)
                        logFile = new DatabaseFile(logFileFullPath,
                            logFileFullPath.Replace(parameter.FolderToAttach.AddTrailingSlashes(), string.Empty));

                    if (logFile != null)
                    {
                        // With OverwriteBasePath set, the server is given paths under that base
                        // plus the relative paths, instead of the paths where the files were
                        // found.
                        if (!string.IsNullOrWhiteSpace(parameter.OverwriteBasePath))
                        {
                            databaseFilesCollection.Add(Path.Combine(parameter.OverwriteBasePath,
                                databaseFile.RelativePath));
                            databaseFilesCollection.Add(Path.Combine(parameter.OverwriteBasePath,
                                logFile.RelativePath));
                        }
                        else
                        {
                            databaseFilesCollection.Add(databaseFile.FullPath);
                            databaseFilesCollection.Add(logFile.FullPath);
                        }

                        try
                        {
                            SetNewStatus("Attaching Database " + databaseName);
                            server.AttachDatabase(databaseName, databaseFilesCollection);
                            // continue skips the log-less attach below once the attach with a log
                            // file has been tried, whether it worked or not.
                            continue;
                        }
                        catch (Exception ex)
                        {
                            var innerException = ex.GetMostInnerException()?.Message;

                            // The innermost exception message is compared as exact text to
                            // recognise an already attached database. Any other wording is
                            // reported as a general error with its path.
                            if (innerException == "Cannot attach a database with the same name as an existing database.")
                            {
                                exstatus += $"Database {databaseName} already attached\n";
                            }
                            else
                            {
                                exstatus +=
                                    $"Error attaching {databaseName} in Path {databaseFile.FullPath} with error {innerException}\n";
                            }

                            continue;
                        }
                    }

                    // Without a matching log file, the shared helper attaches the database from
                    // its data file alone. Its outcome comes back as a result object, and a
                    // failure is added to the error text.
                    var attachAttempt = ZENSANIA.SqlServerAndDatabaseHelper.Helper.SqlHelper.AttachDatabaseWithoutLog(
                        sqlConnection, databaseName,
                        !string.IsNullOrWhiteSpace(parameter.OverwriteBasePath)
                            ? Path.Combine(parameter.OverwriteBasePath, databaseFile.RelativePath)
                            : databaseFile.FullPath);

                    if (!attachAttempt.Successful)
                    {
                        exstatus +=
                            $"Error attaching {databaseName} in Path {databaseFile.FullPath} with error {attachAttempt.ShortMessage} \n";
                    }
                }

                return string.IsNullOrWhiteSpace(exstatus)
                    ? new OperationResult()
                    : new OperationResult(false, exstatus);
            }
            catch (Exception exception)
            {
                returnParameter = null;
                return new OperationResult(exception);
            }
        }

        /// <summary>
        /// Like the other Add…Task methods below, this only forwards to AddTask, which queues the
        /// task and starts the worker when none is active.
        /// </summary>
        public OperationResult AddApplySnapshotTask(ApplySnapshotTask applySnapshotTask)
        {
            return AddTask(applySnapshotTask);
        }

        public OperationResult AddArchiveTask(ArchiveInZipTask task)
        {
            return AddTask(task);
        }

        public OperationResult AddBackupTask(ITask task)
        {
            return AddTask(task);
        }

        public OperationResult AddCreateSnapshotTask(CreateSnapshotTask createSnapshotTask)
        {
            return AddTask(createSnapshotTask);
        }

        public OperationResult AddCustomPluginTask(ITask task)
        {
            return AddTask(task);
        }

        public OperationResult AddDropSnapshotTask(DropSnapshotTask dropSnapshotTask)
        {
            return AddTask(dropSnapshotTask);
        }

        public OperationResult AddMoveDatabaseToServerTask(MoveDatabaseToServerTask task)
        {
            return AddTask(task);
        }

        public OperationResult AddRestoreSnapshotTask(RestoreSnapshotTask restoreSnapshotTask)
        {
            return AddTask(restoreSnapshotTask);
        }

        public OperationResult AddRestoreTask(ITask task)
        {
            return AddTask(task);
        }

        public OperationResult AddSetDbOwnerTask(SetDbOwnerTask setDbOwnerTask)
        {
            return AddTask(setDbOwnerTask);
        }

        public OperationResult AddShrinkDatabaseTask(ShrinkDatabaseTask shrinkDatabaseTask)
        {
            return AddTask(shrinkDatabaseTask);
        }

        public OperationResult AddTruncateLogTask(TruncateLogTask truncateLogTask)
        {
            return AddTask(truncateLogTask);
        }

        /// <summary>
        /// Serializes GetConfigurationWorkerStatus with MessagePack and LZ4 compression. The
        /// serializer's result is returned as is, and serverStatus is null whenever serialization
        /// failed or produced no bytes.
        /// </summary>
        public OperationResult GetServerStatus(out byte[] serverStatus)
        {
            var serializeResult =
                BinarySerializer.SerializeToBytes(GetConfigurationWorkerStatus(),
                    BinarySerializeMethod.MessagePackLz4);
            if (!serializeResult.Successful || serializeResult.Value == null)
            {
                serverStatus = null;
                return serializeResult;
            }

            serverStatus = serializeResult.Value;
            return serializeResult;
        }

        /// <summary>
        /// Synchronous listing over the configuration's paths. Passing null for the extra paths
        /// makes BuildDestinationPathList fall back to AdditioDestinationPaths.
        /// </summary>
        public OperationResult LoadFilesForPaths(Configuration configuration, out List<ManagedFile> files,
            out List<DestinationPath> serverPaths, out Dictionary<string, Exception> errors)
        {
            return GetDirectoriesWithFiles(configuration, out files, out serverPaths, null, out errors);
        }

        /// <summary>
        /// Scans a single destination path asynchronously. Null arguments are rejected before any
        /// scan starts. Cancellation is reported as OperationCanceled rather than as a general
        /// exception, and neither failure returns a scan result.
        /// </summary>
        public async Task<(OperationResult OperationResult, DirectoryScanResult DirectoryScanResult)>
            LoadFilesForDestinationPathAsync(Configuration configuration, DestinationPath path,
                CancellationToken cancellationToken = default)
        {
            if (configuration == null)
            {
                return (new OperationResult(false, "No server passed"), null);
            }

            if (path == null)
            {
                return (new OperationResult(false, "No destination path passed"), null);
            }

            try
            {
                var scanResult =
                    await _fileDirectoryService.ScanDestinationPathAsync(path, cancellationToken)
                        .ConfigureAwait(false);

                return (new OperationResult(), scanResult);
            }
            catch (OperationCanceledException)
            {
                return (new OperationResult(OperationFailReason.OperationCanceled), null);
            }
            catch (Exception ex)
            {
                return (new OperationResult(ex), null);
            }
        }

        /// <summary>
        /// Asynchronous counterpart of LoadFilesForPaths. Every outcome returns
        /// AdditioDestinationPaths as ServerPaths. Files is empty on failure, and Errors is null
        /// unless a scan reported errors.
        /// </summary>
        public async Task<(OperationResult OperationResult, List<ManagedFile> Files, List<DestinationPath> ServerPaths,
                Dictionary<string, Exception> Errors)>
            LoadFilesForPathsAsync(Configuration configuration, CancellationToken cancellationToken = default)
        {
            if (configuration == null)
            {
                return (
                    new OperationResult(false, "No server passed"),
                    new List<ManagedFile>(),
                    AdditioDestinationPaths,
                    null
                );
            }

            try
            {
                var searchPaths = BuildDestinationPathList(configuration, null);

                var scanResults = await _fileDirectoryService
                    .ScanDestinationPathsAsync(searchPaths, cancellationToken)
                    .ConfigureAwait(false);

                var files = MergeScanResults(scanResults, out var errors);

                return (
                    new OperationResult(),
                    files,
                    AdditioDestinationPaths,
                    errors
                );
            }
            catch (OperationCanceledException)
            {
                return (
                    new OperationResult(OperationFailReason.OperationCanceled),
                    new List<ManagedFile>(),
                    AdditioDestinationPaths,
                    null
                );
            }
            catch (Exception ex)
            {
                return (
                    new OperationResult(ex),
                    new List<ManagedFile>(),
                    AdditioDestinationPaths,
                    null
                );
            }
        }

        /// <summary>
        /// Queues the task through AddTask; no files are moved during this call.
        /// </summary>
        public OperationResult MoveDatabaseFilesTask(MoveDatabaseFilesTask task)
        {
            return AddTask(task);
        }

        /// <summary>
        /// Combines the configuration paths with one set of extra paths: the caller's list when it
        /// has entries, otherwise AdditioDestinationPaths. For example, two configuration paths, a
        /// null additionalPaths and one stored path give three paths. Two configuration paths and
        /// one additional path also give three, and the stored list is then ignored. Duplicates are
        /// kept.
        /// </summary>
        private List<DestinationPath> BuildDestinationPathList(Configuration configuration,
            List<DestinationPath> additionalPaths)
        {
            var searchPaths = new List<DestinationPath>();

            if (configuration.DestinationPaths != null && configuration.DestinationPaths.Count > 0)
            {
                searchPaths.AddRange(configuration.DestinationPaths);
            }

            if (additionalPaths != null && additionalPaths.Count > 0)
            {
                searchPaths.AddRange(additionalPaths);
            }
            else if (AdditioDestinationPaths is {Count: > 0})
            {
                searchPaths.AddRange(AdditioDestinationPaths);
            }

            return searchPaths;
        }

        /// <summary>
        /// Flattens the scan results into one file list and one error map. Null results are
        /// skipped, and a key repeated across results keeps the last exception. errors stays null
        /// unless at least one error exists, and a null input gives an empty list.
        /// </summary>
        private static List<ManagedFile> MergeScanResults(
            IReadOnlyList<DirectoryScanResult> scanResults,
            out Dictionary<string, Exception> errors)
        {
            var files = new List<ManagedFile>();
            errors = null;

            if (scanResults == null)
            {
                return files;
            }

            foreach (var result in scanResults)
            {
                if (result?.Files is {Count: > 0})
                {
                    files.AddRange(result.Files);
                }

                if (result?.Errors is { Count: > 0 })
                {
                    errors ??= new Dictionary<string, Exception>();
                    foreach (var error in result.Errors)
                    {
                        errors[error.Key] = error.Value;
                    }
                }
            }

            return files;
        }

        /// <summary>
        /// Pairs a found database file's absolute path with its path relative to the scanned
        /// folder.
        /// </summary>
        public record DatabaseFile(string FullPath, string RelativePath);
    }
}
