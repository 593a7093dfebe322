/*
 * Routes each IMsdeManager2 operation either to the in-process SqlWorker or to a WCF service
 * reached over a BasicHttpBinding. The constructor fixes the mode once. With isLocalhost it only
 * sets a flag; otherwise it builds the binding and resolves the endpoint address through
 * StaticAppSettings. Each remote method follows the same sequence: OpenConnection builds and opens
 * a fresh ChannelFactory and channel, the call is forwarded with its arguments and out parameters,
 * and CloseConnection closes that factory. After queuing a task locally, the task-adding methods
 * also post a messenger request that starts status refreshing on the main window's server grid.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.MethodOptionClasses;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SerializeHelper.Model;
using ZENSANIA.SerializeHelper.Serializers;
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Messenger = GalaSoft.MvvmLight.Messaging.Messenger;

namespace ZENSANIA.DatabaseManager.Helper
{
    /// <summary>
    /// Implements the service contract itself, so callers can hold it as an IMsdeManager2 without
    /// knowing whether the work runs in this process or on a remote host.
    /// </summary>
    public class WcfClient : IMsdeManager2
    {
        /// <summary>
        /// Replaced by every OpenConnection and closed by CloseConnection, so it only holds an open
        /// factory between those two calls inside one method.
        /// </summary>
        private ChannelFactory<IMsdeManager2> _channelFactory;

        /// <summary>
        /// Rebuilt from _serverAdress on each OpenConnection and passed both to the factory and to
        /// CreateChannel.
        /// </summary>
        private EndpointAddress _endpoint;
        /// <summary>
        /// Set once in the constructor and checked first by every public method to choose the local
        /// or the remote path.
        /// </summary>
        private bool _isLocalHost;
        /// <summary>
        /// Channel proxy created by the current factory; it is only used between OpenConnection and
        /// CloseConnection of the same method.
        /// </summary>
        private IMsdeManager2 _msdeManager2Host;
        /// <summary>
        /// Assigned only in remote mode and left null in local mode, which causes no problem
        /// because OpenConnection is never reached when _isLocalHost is true.
        /// </summary>
        private BasicHttpBinding _netTcpBinding;
        private string _serverAdress;

        /// <summary>
        /// serverAdress is used only in remote mode, where it goes through
        /// StaticAppSettings.GetWcfConnection; in local mode it is ignored and no binding is
        /// created.
        /// </summary>
        public WcfClient(string serverAdress, bool isLocalhost = false)
        {
            if (!isLocalhost)
            {
                // Open and close timeouts are TimeSpan.MaxValue, which puts no time limit on
                // opening and closing the factory. ReceiveTimeout is two minutes, and incoming
                // messages above 10,000,000 bytes are rejected by the binding.
                _netTcpBinding = new BasicHttpBinding
                {
                    MaxReceivedMessageSize = 10000000,
                    OpenTimeout = TimeSpan.MaxValue,
                    CloseTimeout = TimeSpan.MaxValue,
                    ReceiveTimeout = TimeSpan.FromMinutes(2),
                };


                // The resolved string must be a valid absolute URI, because OpenConnection passes
                // it straight to the EndpointAddress constructor, which throws on null or
                // malformed input.
                _serverAdress = StaticAppSettings.GetWcfConnection(serverAdress);
                _isLocalHost = false;
            }
            else
            {
                _isLocalHost = true;
            }
        }

        /// <summary>
        /// Closing the factory also closes the channels it created, so _msdeManager2Host cannot be
        /// used again until the next OpenConnection.
        /// </summary>
        private void CloseConnection()
        {
            _channelFactory.Close();
        }

        /// <summary>
        /// Must only run in remote mode, since it depends on the binding and address set by the
        /// constructor. Every remote method calls it immediately before exactly one service call,
        /// and each call overwrites the shared factory, endpoint and channel fields.
        /// </summary>
        private void OpenConnection()
        {
            _endpoint = new EndpointAddress(_serverAdress);

            _channelFactory = new ChannelFactory<IMsdeManager2>(_netTcpBinding, _endpoint);

            _channelFactory.Open();

            // The same endpoint the factory was built with is passed again explicitly when the
            // channel is created.
            _msdeManager2Host = _channelFactory.CreateChannel(_endpoint);
        }

        /// <summary>
        ///     Adds a new ArchiveInZipTask
        /// </summary>
        /// <param name="msdeTask">The archive task to add</param>
        /// <returns>An OperationResult</returns>
        public OperationResult AddArchiveTask(ArchiveInZipTask msdeTask)
        {
            if (_isLocalHost)
            {
                // Every local task-adding method hands its task to the same SqlWorker.AddTask,
                // whatever the task type, and returns that result unchanged.
                var result = SqlWorker.SqlWorker.AddTask(msdeTask);

                // Posts an ExecuteInMainWindow message through the default MVVM Light messenger.
                // Its action creates a new ViewModelLocator and calls StartRefreshingStatus on its
                // ServersGrid. The remote branch below sends no such message.
                Messenger.Default.Send(new Model.ExecuteInMainWindow(window => new ViewModel.ViewModelLocator().ServersGrid.StartRefreshingStatus()));

                return result;
            }

            // Remote path: a new factory and channel are opened, the task is forwarded, the
            // factory is closed, and the service's result is returned as is.
            OpenConnection();
            var operationResult = _msdeManager2Host.AddArchiveTask(msdeTask);
            CloseConnection();
            return operationResult;
        }

        /// <summary>
        ///     Adds a new BackupTask
        /// </summary>
        /// <param name="msdeTask">The backup task to add</param>
        /// <returns>An OperationResult</returns>
        public OperationResult AddBackupTask(IMSDETask msdeTask)
        {
            if (_isLocalHost)
            {
                // Same local handling as AddArchiveTask. Here the task is typed only as IMSDETask,
                // so any implementation of that interface is passed through to SqlWorker.AddTask.
                var  localResult = SqlWorker.SqlWorker.AddTask(msdeTask);

                Messenger.Default.Send(new Model.ExecuteInMainWindow(window => new ViewModel.ViewModelLocator().ServersGrid.StartRefreshingStatus()));

                return localResult;
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.AddBackupTask(msdeTask);
            CloseConnection();
            return operationResult;
        }

        /// <summary>
        ///     Adds a CustomPluginTask
        /// </summary>
        /// <param name="task">The custom plugin task to add</param>
        /// <returns>An OperationResult</returns>
        public OperationResult AddCustomPluginTask(IMSDETask task)
        {
            if (_isLocalHost)
            {
                // Handled locally exactly like the other task types, including the refresh
                // message.
                var localResult = SqlWorker.SqlWorker.AddTask(task);

                Messenger.Default.Send(new Model.ExecuteInMainWindow(window => new ViewModel.ViewModelLocator().ServersGrid.StartRefreshingStatus()));

                return localResult;
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.AddBackupTask(task);
            CloseConnection();
            return operationResult;
        }

        /// <summary>
        ///     Adds a new MoveDatabaseToServerTask
        /// </summary>
        /// <param name="msdeTask">The MoveDatabaseToServerTask to add</param>
        /// <returns>An OperationResult</returns>
        public OperationResult AddMoveDatabaseToServerTask(MoveDatabaseToServerTask msdeTask)
        {
            if (_isLocalHost)
            {
                // Local queuing and the grid refresh request match the other Add methods.
                var localResult = SqlWorker.SqlWorker.AddTask(msdeTask);

                Messenger.Default.Send(new Model.ExecuteInMainWindow(window => new ViewModel.ViewModelLocator().ServersGrid.StartRefreshingStatus()));

                return localResult;
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.AddMoveDatabaseToServerTask(msdeTask);
            CloseConnection();
            return operationResult;
        }

        /// <summary>
        ///     Adds a new MoveDatabaseFilesTask
        /// </summary>
        /// <param name="msdeTask">The MoveDatabaseFilesTask to add</param>
        /// <returns>An OperationResult</returns>
        public OperationResult MoveDatabaseFilesTask(MoveDatabaseFilesTask msdeTask)
        {
            // Despite lacking the Add prefix, this queues the task just as the Add methods do:
            // locally through SqlWorker.AddTask followed by the refresh message, and remotely
            // through the host's MoveDatabaseFilesTask operation.
            if (_isLocalHost)
            {
                var localResult = SqlWorker.SqlWorker.AddTask(msdeTask);

                Messenger.Default.Send(new Model.ExecuteInMainWindow(window => new ViewModel.ViewModelLocator().ServersGrid.StartRefreshingStatus()));

                return localResult;
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.MoveDatabaseFilesTask(msdeTask);
            CloseConnection();
            return operationResult;
        }

        /// <summary>
        ///     Adds a new RestoreTask
        /// </summary>
        /// <param name="msdeTask">The restore task to add</param>
        /// <returns>An OperationResult</returns>
        public OperationResult AddRestoreTask(IMSDETask msdeTask)
        {
            if (_isLocalHost)
            {
                // Restore tasks are queued locally through the same AddTask call as backups and
                // archives.
                var localResult = SqlWorker.SqlWorker.AddTask(msdeTask);

                Messenger.Default.Send(new Model.ExecuteInMainWindow(window => new ViewModel.ViewModelLocator().ServersGrid.StartRefreshingStatus()));

                return localResult;
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.AddRestoreTask(msdeTask);
            CloseConnection();
            return operationResult;
        }

        /// <summary>
        ///     Adds a new SetDbOwnerTask
        /// </summary>
        /// <param name="setDbOwnerTask">The SetDbOwnerTask to add</param>
        /// <returns>An OperationResult</returns>
        public OperationResult AddSetDbOwnerTask(SetDbOwnerTask setDbOwnerTask)
        {
            if (_isLocalHost)
            {
                // Local path: queue through SqlWorker.AddTask, then request the grid refresh.
                var localResult = SqlWorker.SqlWorker.AddTask(setDbOwnerTask);

                Messenger.Default.Send(new Model.ExecuteInMainWindow(window => new ViewModel.ViewModelLocator().ServersGrid.StartRefreshingStatus()));

                return localResult;
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.AddSetDbOwnerTask(setDbOwnerTask);
            CloseConnection();
            return operationResult;
        }

        /// <summary>
        ///     Adds a new ShrinkDatabaseTask
        /// </summary>
        /// <param name="shrinkDatabaseTask">The ShrinkDatabaseTask to add</param>
        /// <returns>An OperationResult</returns>
        public OperationResult AddShrinkDatabaseTask(ShrinkDatabaseTask shrinkDatabaseTask)
        {
            if (_isLocalHost)
            {
                // Local path: queue through SqlWorker.AddTask, then request the grid refresh.
                var localResult = SqlWorker.SqlWorker.AddTask(shrinkDatabaseTask);

                Messenger.Default.Send(new Model.ExecuteInMainWindow(window => new ViewModel.ViewModelLocator().ServersGrid.StartRefreshingStatus()));

                return localResult;
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.AddShrinkDatabaseTask(shrinkDatabaseTask);
            CloseConnection();
            return operationResult;
        }

        /// <summary>
        ///     Adds a new TruncateLogTask
        /// </summary>
        /// <param name="truncateLogTask">The TruncateLogTask to add</param>
        /// <returns>An OperationResult</returns>
        public OperationResult AddTruncateLogTask(TruncateLogTask truncateLogTask)
        {
            if (_isLocalHost)
            {
                // Local path: queue through SqlWorker.AddTask, then request the grid refresh.
                var localResult = SqlWorker.SqlWorker.AddTask(truncateLogTask);

                Messenger.Default.Send(new Model.ExecuteInMainWindow(window => new ViewModel.ViewModelLocator().ServersGrid.StartRefreshingStatus()));

                return localResult;
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.AddTruncateLogTask(truncateLogTask);
            CloseConnection();
            return operationResult;
        }

        public OperationResult AttachDatabase(AttachDatabaseParameter attachDatabaseParameter,
            out AttachDatabaseReturnParameter attachDatabaseReturnParameter)
        {
            // From here on the operations are not task additions. Their local path returns
            // SqlWorker's result directly and sends no refresh message.
            if (_isLocalHost)
            {
                // C# requires the out parameter to be assigned on every return, and here that
                // assignment is left to SqlWorker.AttachDatabase.
                return SqlWorker.SqlWorker.AttachDatabase(attachDatabaseParameter,
                    out attachDatabaseReturnParameter);
            }

            OpenConnection();
            // In remote mode the channel fills the out parameter from the service reply. If the
            // service call throws, the exception reaches the caller and the following lines do not
            // run.
            var operationResult =
                _msdeManager2Host.AttachDatabase(attachDatabaseParameter, out attachDatabaseReturnParameter);
            CloseConnection();
            return operationResult;
        }

        public OperationResult BatchAttachDatabase(BatchAttachDatabaseParameter parameter,
            out BatchAttachDatabaseReturnParameter returnParameter)
        {
            if (_isLocalHost)
            {
                // Forwards the batch parameter unchanged. This client does not split the batch
                // into individual attach calls.
                return SqlWorker.SqlWorker.BatchAttachDatabase(parameter, out returnParameter);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.BatchAttachDatabase(parameter, out returnParameter);
            CloseConnection();
            return operationResult;
        }

        public OperationResult AttachFolder(AttachFolderParameter parameter, out AttachFolderReturnParameter returnParameter)
        {
            if (_isLocalHost)
            {
                // Local and remote paths take the same parameter and out type, so callers see the
                // same result shape in both modes.
                return SqlWorker.SqlWorker.AttachFolder(parameter, out returnParameter);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.AttachFolder(parameter, out returnParameter);
            CloseConnection();
            return operationResult;
        }

        public OperationResult CreateDirectory(DestinationPath destinationPath, string folderName)
        {
            if (_isLocalHost)
            {
                // destinationPath and folderName are forwarded separately; combining them into a
                // path is left to SqlWorker or the service.
                return SqlWorker.SqlWorker.CreateDirectory(destinationPath, folderName);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.CreateDirectory(destinationPath, folderName);
            CloseConnection();
            return operationResult;
        }

        public OperationResult DeleteDatabase(DeleteDatabaseTask deleteDatabaseTask)
        {
            if (_isLocalHost)
            {
                // The delete task is executed through DeleteDatabase rather than queued with
                // AddTask, and no refresh message is sent.
                return SqlWorker.SqlWorker.DeleteDatabase(deleteDatabaseTask);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.DeleteDatabase(deleteDatabaseTask);
            CloseConnection();
            return operationResult;
        }

        public OperationResult DeleteFile(DestinationPath destinationPath, MsdeFile file)
        {
            if (_isLocalHost)
            {
                // The MsdeFile and its DestinationPath are forwarded unchanged in both modes.
                return SqlWorker.SqlWorker.DeleteFile(destinationPath, file);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.DeleteFile(destinationPath, file);
            CloseConnection();
            return operationResult;
        }

        public OperationResult DetachDatabase(DetachDatabaseParameter detachDatabaseParameter,
            out DetachDatabaseReturnParameter detachDatabaseReturnParameter)
        {
            if (_isLocalHost)
            {
                // Mirrors AttachDatabase: the out value comes from SqlWorker locally and from the
                // service reply remotely.
                return SqlWorker.SqlWorker.DetachDatabase(detachDatabaseParameter, out detachDatabaseReturnParameter);
            }

            OpenConnection();
            var operationResult =
                _msdeManager2Host.DetachDatabase(detachDatabaseParameter, out detachDatabaseReturnParameter);
            CloseConnection();
            return operationResult;
        }

        public OperationResult DiscoverSqlServers(DiscoverSqlServersParameter discoverSqlServersParameter,
            out DiscoverSqlServersReturnParameter discoverSqlServersReturnParameter)
        {
            if (_isLocalHost)
            {
                // In local mode, discovery runs through SqlWorker in this process rather than on a
                // remote host.
                return SqlWorker.SqlWorker.DiscoverSqlServers(discoverSqlServersParameter,
                    out discoverSqlServersReturnParameter);
            }

            OpenConnection();
            var operationResult =
                _msdeManager2Host.DiscoverSqlServers(discoverSqlServersParameter,
                    out discoverSqlServersReturnParameter);
            CloseConnection();
            return operationResult;
        }

        public OperationResult ExecuteQuery(SQLServerConnection serverConnection, SqlDatabase database, string query,
            out DataTable dataTable)
        {
            if (_isLocalHost)
            {
                // The query string is forwarded unmodified, and the resulting DataTable is
                // returned through the out parameter. In remote mode it comes back in the service
                // reply.
                return SqlWorker.SqlWorker.ExecuteQuery(serverConnection, database, query, out dataTable);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.ExecuteQuery(serverConnection, database, query, out dataTable);
            CloseConnection();
            return operationResult;
        }

        public OperationResult GetAllColums(SQLServerConnection serverConnection, SqlDatabase database, Table table,
            out List<Column> columns)
        {
            if (_isLocalHost)
            {
                // table identifies which table's columns are read. The list arrives through the
                // out parameter in both modes.
                return SqlWorker.SqlWorker.GetAllColums(serverConnection, database, table, out columns);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.GetAllColums(serverConnection, database, table, out columns);
            CloseConnection();
            return operationResult;
        }

        /// <summary>
        /// Gets all databases on a server that the provided serverConnection has access to
        /// </summary>
        /// <returns>All database with it corresponding name, filesize and other information</returns>
        public OperationResult GetAllDatabases(SQLServerConnection serverConnection, List<SqlDatabaseDetails> databaseDetails, out List<SqlDatabase> databases, string forUser = null)
        {
            if (_isLocalHost)
            {
                // databaseDetails is an input list forwarded alongside the connection. forUser
                // defaults to null and is passed on as given in both modes.
                return SqlWorker.SqlWorker.GetAllDatabases(serverConnection, databaseDetails, out databases, forUser);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.GetAllDatabases(serverConnection, databaseDetails, out databases, forUser);
            CloseConnection();
            return operationResult;
        }

        public OperationResult GetAllSqlUsers(SQLServerConnection serverConnection, out List<SqlUser> sqlUsers)
        {
            if (_isLocalHost)
            {
                // Returns early, so the remote sequence below runs only when _isLocalHost is
                // false.
                return SqlWorker.SqlWorker.GetAllSqlUsers(serverConnection, out sqlUsers);
            }
            OpenConnection();
            var operationResult = _msdeManager2Host.GetAllSqlUsers(serverConnection, out sqlUsers);
            CloseConnection();
            return operationResult;
        }

        public OperationResult GetAllTables(SQLServerConnection serverConnection, SqlDatabase database,
            out List<Table> tables, GetAllTablesAdvancedOptions advancedOptions = null)
        {
            if (_isLocalHost)
            {
                // advancedOptions may be null, its default, and is forwarded as given to either
                // target.
                return SqlWorker.SqlWorker.GetAllTables(serverConnection, database, out tables, advancedOptions);
            }

            OpenConnection();
            var operationResult =
                _msdeManager2Host.GetAllTables(serverConnection, database, out tables, advancedOptions);
            CloseConnection();
            return operationResult;
        }

        /// <summary>
        ///     Get Detailed Informations for Database
        /// </summary>
        /// <param name="serverConnection">connection to acccess the server</param>
        /// <param name="sqlDatabase">database to get that information from</param>
        /// <param name="databaseInfos">out parameter for the result</param>
        /// <returns></returns>
        public OperationResult GetDetailedDatabaseInfos(SQLServerConnection serverConnection,
            SqlDatabase sqlDatabase, out SqlDatabaseInfos databaseInfos)
        {
            if (_isLocalHost)
            {
                // The detailed information comes back through the out parameter.
                return SqlWorker.SqlWorker.GetDetailedDatabaseInfos(serverConnection, sqlDatabase, out databaseInfos);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.GetDetailedDatabaseInfos(serverConnection, sqlDatabase, out databaseInfos);
            CloseConnection();
            return operationResult;
        }

        /// <summary>
        ///     Get Detailed Informations for SqlServer
        /// </summary>
        /// <param name="serverConnection">connection to acccess the server</param>
        /// <param name="sqlServerInfo">out parameter for the result</param>
        /// <returns></returns>
        public OperationResult GetDetailedSqlServerInfos(SQLServerConnection serverConnection, out DetailedSqlServerInfo sqlServerInfo)
        {
            if (_isLocalHost)
            {
                // The result arrives through the out parameter as a DetailedSqlServerInfo, the
                // same type ModifySqlServerSettings takes as input.
                return SqlWorker.SqlWorker.GetDetailedSqlServerInfos(serverConnection, out sqlServerInfo);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.GetDetailedSqlServerInfos(serverConnection, out sqlServerInfo);
            CloseConnection();
            return operationResult;
        }

        /// <summary>
        ///     Gets more detailed informations on the sql user.
        /// </summary>
        /// <param name="serverConnection">the server to connect to</param>
        /// <param name="sqlUser">the user to retrieve the information from</param>
        /// <param name="sqlUserInfo">the out datatype</param>
        /// <returns>NEW OperationResult</returns>
        public OperationResult GetDetailedSqlUserInfos(SQLServerConnection serverConnection, SqlUser sqlUser, out SqlUserInfo sqlUserInfo)
        {
            if (_isLocalHost)
            {
                // sqlUser selects the user whose details are read into the out parameter.
                return SqlWorker.SqlWorker.GetDetailedSqlUserInfos(serverConnection, sqlUser, out sqlUserInfo);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.GetDetailedSqlUserInfos(serverConnection, sqlUser, out sqlUserInfo);
            CloseConnection();
            return operationResult;
        }

        /// <summary>
        /// Server status is exchanged as a byte array rather than a typed object, so callers must
        /// deserialize it themselves in both modes.
        /// </summary>
        public OperationResult GetServerStatus(out byte[] msdeServerStatus)
        {
            if (_isLocalHost)
            {
                // Locally the configuration worker status is serialized with the .NET binary
                // method, so the local path yields a byte array for the out parameter just as the
                // remote path does.
                var operationResult = BinarySerializer.SerializeToBytes(SqlWorker.SqlWorker.GetConfigurationWorkerStatus(), BinarySerializeMethod.NET);

                // On success the serialized bytes are assigned to the out parameter, and a null
                // Value also yields null. On failure the out parameter is null. In all three cases
                // the serializer's OperationResult is returned, so its Successful flag tells the
                // caller which case applied.
                if (operationResult.Successful)
                {
                    if (operationResult.Value != null)
                        msdeServerStatus = operationResult.Value;
                    else
                    {
                        msdeServerStatus = null;
                    }

                }
                else
                {
                    msdeServerStatus = null;
                }

                return operationResult;
            }

            OpenConnection();
            // The remote status bytes come straight from the service; no serialization happens on
            // this side.
            var result = _msdeManager2Host.GetServerStatus(out msdeServerStatus);
            CloseConnection();
            return result;
        }

        public OperationResult GetSqlServerInfos(SQLServerConnection serverConnection, out SqlServerInfo sqlServerInfo)
        {
            if (_isLocalHost)
            {
                return SqlWorker.SqlWorker.GetSqlServerInfos(serverConnection, out sqlServerInfo);
            }
            else
            {
                // OpenConnection runs outside the try block, so failures while building or opening
                // the factory are not turned into an OperationResult and reach the caller as
                // exceptions.
                OpenConnection();

                OperationResult operationResult;

                // This is the only operation that turns a remote exception into a failed
                // OperationResult instead of letting it propagate.
                try
                {
                    operationResult = _msdeManager2Host.GetSqlServerInfos(serverConnection,
                        out sqlServerInfo);
                }
                catch (Exception e)
                {
                    // The out parameter must be assigned before the early return, so it is set to
                    // null.
                    sqlServerInfo = null;

                    // Example: if the service call for serverConnection.ServerAdress throws, the
                    // result carries an Information entry naming that address and an Error entry
                    // with the exception message. A third Error entry is added when the exception
                    // has an inner exception.
                    List<LogEntry> innerLogs = new List<LogEntry>
                    {
                        new LogEntry(LogEntry.LogType.Information, $"Attempting remote connection to server: {serverConnection.ServerAdress}"),
                        new LogEntry(LogEntry.LogType.Error, $"Remote connection failed: {e.Message}"),
                    };

                    if (e.InnerException != null)
                    {
                        innerLogs.Add(new LogEntry(LogEntry.LogType.Error, $"Inner exception: {e.InnerException.Message}"));
                    }

                    // The exception object is also attached to the result, so callers can inspect
                    // more than the logged messages.
                    return new OperationResult(false, "Could not connect to Server", innerLogs: innerLogs, exception: e);

                }

                // Reached only when the service call returned normally.
                CloseConnection();

                return operationResult;
            }
        }

        public OperationResult LoadFilesForPaths(Contracts.Model.Configuration configuration, out List<MsdeFile> msdeFiles, out List<DestinationPath> serverPaths, out Dictionary<string, Exception> errors)
        {
            if (_isLocalHost)
            {
                // The local path calls SqlWorker.GetDirectoriesWithFiles, not a method of the same
                // name, and passes null as its fourth argument. All three out parameters,
                // including errors, are filled by that call.
                return SqlWorker.SqlWorker.GetDirectoriesWithFiles(configuration, out msdeFiles, out serverPaths, null, out errors);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.LoadFilesForPaths(configuration, out msdeFiles, out serverPaths, out errors);
            CloseConnection();
            return operationResult;
        }

        public OperationResult ModifyDatabase(ModifyDatabaseTask modifyDatabaseTask)
        {
            if (_isLocalHost)
            {
                // Like DeleteDatabase, the modify task runs directly through SqlWorker rather than
                // being queued with AddTask.
                return SqlWorker.SqlWorker.ModifyDatabase(modifyDatabaseTask);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.ModifyDatabase(modifyDatabaseTask);
            CloseConnection();
            return operationResult;
        }
        /// <summary>
        ///     Change several options for a SQL Server
        /// </summary>
        /// <param name="serverConnection">server to connect to</param>
        /// <param name="sqlServerInfo">the modified sql server information</param>
        public OperationResult ModifySqlServerSettings(SQLServerConnection serverConnection,
            DetailedSqlServerInfo sqlServerInfo)
        {
            if (_isLocalHost)
            {
                // sqlServerInfo is sent as the complete modified settings object. This client
                // neither compares it with the current settings nor sends only the changes.
                return SqlWorker.SqlWorker.ModifySqlServerSettings(serverConnection, sqlServerInfo);
            }

            OpenConnection();
            var operationResult = _msdeManager2Host.ModifySqlServerSettings(serverConnection, sqlServerInfo);
            CloseConnection();
            return operationResult;
        }
    }
}
