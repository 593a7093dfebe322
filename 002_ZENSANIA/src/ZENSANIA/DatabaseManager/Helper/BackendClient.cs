/*
 * Wraps the database manager backend behind the same service interface, so view-model code can
 * call it as it would call the backend itself. Every call is forwarded unchanged to the one
 * backend instance obtained when the client is created. Every Add... method and
 * MoveDatabaseFilesTask also post a message after the backend returns, which asks the main
 * window's server grid to start refreshing its status. The query, attach, detach, file and modify
 * methods only forward. Results and out parameters come straight from the backend, and the client
 * holds no state beyond that reference.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.MethodOptionClasses;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DatabaseManager.Model;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.ViewModel;

using System.Data;

namespace ZENSANIA.DatabaseManager.Helper;

public class BackendClient : IDatabaseManagerService
{
    /// <summary>
    /// Field initializers run before the constructor body, so this reference is set for every
    /// instance whatever constructor arguments are given. Each client takes the Backend property of
    /// its own new ViewModelLocator.
    /// </summary>
    private readonly IDatabaseManagerService _service = new ViewModelLocator().Backend;

    public BackendClient(string? serverAdress = null, bool isLocalhost = false)
    {
    }

    /// <summary>
    /// Task state is read through to the backend on each access, so these members show the
    /// backend's current values rather than a snapshot kept here.
    /// </summary>
    public ITask? ActiveTask => _service.ActiveTask;

    public List<TaskBase> FinishedTaskBases => _service.FinishedTaskBases;

    public List<ITask> FinishedTasks
    {
        get => _service.FinishedTasks;
        // The setter passes the new list straight to the backend property.
        set => _service.FinishedTasks = value;
    }

    /// <summary>
    /// Posts an ExecuteInMainWindow message on the default messenger. Its action ignores the window
    /// it receives and calls StartRefreshingStatus on the servers grid view model taken from a new
    /// ViewModelLocator. Whether that runs, and on which thread, depends on whoever receives the
    /// message.
    /// </summary>
    private static void TriggerRefresh()
    {
        Messenger.Default.Send(new ExecuteInMainWindow(_ => new ViewModelLocator().ServersGrid.StartRefreshingStatus()));
    }

    /// <summary>
    /// Queues the task in the backend, then triggers the refresh whatever result comes back,
    /// because the result is not inspected. If the backend throws, the exception propagates and no
    /// refresh is sent. The other task methods below follow the same order.
    /// </summary>
    public OperationResult AddApplySnapshotTask(ApplySnapshotTask applySnapshotTask)
    {
        var result = _service.AddApplySnapshotTask(applySnapshotTask);
        TriggerRefresh();
        return result;
    }
    public OperationResult AddArchiveTask(ArchiveInZipTask task)
    {
        var result = _service.AddArchiveTask(task);
        TriggerRefresh();
        return result;
    }
    public OperationResult AddBackupTask(ITask task)
    {
        var result = _service.AddBackupTask(task);
        TriggerRefresh();
        return result;
    }
    public OperationResult AddCreateSnapshotTask(CreateSnapshotTask createSnapshotTask)
    {
        var result = _service.AddCreateSnapshotTask(createSnapshotTask);
        TriggerRefresh();
        return result;
    }
    public OperationResult AddCustomPluginTask(ITask task)
    {
        var result = _service.AddCustomPluginTask(task);
        TriggerRefresh();
        return result;
    }
    public OperationResult AddDropSnapshotTask(DropSnapshotTask dropSnapshotTask)
    {
        var result = _service.AddDropSnapshotTask(dropSnapshotTask);
        TriggerRefresh();
        return result;
    }
    public OperationResult AddMoveDatabaseToServerTask(MoveDatabaseToServerTask task)
    {
        var result = _service.AddMoveDatabaseToServerTask(task);
        TriggerRefresh();
        return result;
    }
    public OperationResult AddRestoreSnapshotTask(RestoreSnapshotTask restoreSnapshotTask)
    {
        var result = _service.AddRestoreSnapshotTask(restoreSnapshotTask);
        TriggerRefresh();
        return result;
    }
    public OperationResult AddRestoreTask(ITask task)
    {
        var result = _service.AddRestoreTask(task);
        TriggerRefresh();
        return result;
    }
    public OperationResult AddSetDbOwnerTask(SetDbOwnerTask setDbOwnerTask)
    {
        var result = _service.AddSetDbOwnerTask(setDbOwnerTask);
        TriggerRefresh();
        return result;
    }
    public OperationResult AddShrinkDatabaseTask(ShrinkDatabaseTask shrinkDatabaseTask)
    {
        var result = _service.AddShrinkDatabaseTask(shrinkDatabaseTask);
        TriggerRefresh();
        return result;
    }
    public OperationResult AddTruncateLogTask(TruncateLogTask truncateLogTask)
    {
        var result = _service.AddTruncateLogTask(truncateLogTask);
        TriggerRefresh();
        return result;
    }

    /// <summary>
    /// This name has no Add prefix, but the method behaves like its neighbours: it forwards, then
    /// refreshes.
    /// </summary>
    public OperationResult MoveDatabaseFilesTask(MoveDatabaseFilesTask task)
    {
        var result = _service.MoveDatabaseFilesTask(task);
        TriggerRefresh();
        return result;
    }

    /// <summary>
    /// From here on the methods only forward to the backend, so this client sends no refresh
    /// message after an attach, detach, delete or modify.
    /// </summary>
    public OperationResult AttachDatabase(AttachDatabaseParameter attachDatabaseParameter, out AttachDatabaseReturnParameter? attachDatabaseReturnParameter)
    {
        return _service.AttachDatabase(attachDatabaseParameter, out attachDatabaseReturnParameter);
    }
    public OperationResult AttachFolder(AttachFolderParameter parameter, out AttachFolderReturnParameter? returnParameter)
    {
        return _service.AttachFolder(parameter, out returnParameter);
    }
    public OperationResult BatchAttachDatabase(BatchAttachDatabaseParameter parameter, out BatchAttachDatabaseReturnParameter? returnParameter)
    {
        return _service.BatchAttachDatabase(parameter, out returnParameter);
    }
    public OperationResult CreateDirectory(DestinationPath destinationPath, string folderName)
    {
        return _service.CreateDirectory(destinationPath, folderName);
    }
    /// <summary>
    /// Although it takes a task object, deleting a database does not trigger the refresh that the
    /// Add... task methods trigger.
    /// </summary>
    public OperationResult DeleteDatabase(DeleteDatabaseTask databaseTask)
    {
        return _service.DeleteDatabase(databaseTask);
    }
    public OperationResult DeleteFile(DestinationPath destinationPath, ManagedFile file)
    {
        return _service.DeleteFile(destinationPath, file);
    }
    public OperationResult DetachDatabase(DetachDatabaseParameter detachDatabaseParameter, out DetachDatabaseReturnParameter? detachDatabaseReturnParameter)
    {
        return _service.DetachDatabase(detachDatabaseParameter, out detachDatabaseReturnParameter);
    }
    public OperationResult DiscoverSqlServers(DiscoverSqlServersParameter discoverSqlServersParameter, out DiscoverSqlServersReturnParameter? discoverSqlServersReturnParameter)
    {
        return _service.DiscoverSqlServers(discoverSqlServersParameter, out discoverSqlServersReturnParameter);
    }
    /// <summary>
    /// The database argument is nullable, so a query can be passed on without choosing a database;
    /// the backend decides how to handle that.
    /// </summary>
    public OperationResult ExecuteQuery(SQLServerConnection serverConnection, SqlDatabase? database, string query, out DataTable? dataTable)
    {
        return _service.ExecuteQuery(serverConnection, database, query, out dataTable);
    }
    public OperationResult GetAllColums(SQLServerConnection serverConnection, SqlDatabase database, Table table, out List<Column>? columns)
    {
        return _service.GetAllColums(serverConnection, database, table, out columns);
    }
    /// <summary>
    /// forUser is passed through unchanged, including null when the caller omits it.
    /// </summary>
    public OperationResult GetAllDatabases(SQLServerConnection serverConnection, List<SqlDatabaseDetails>? databaseDetails, out List<SqlDatabase>? databases, string? forUser = null)
    {
        return _service.GetAllDatabases(serverConnection, databaseDetails, out databases, forUser);
    }
    public OperationResult GetAllSqlUsers(SQLServerConnection serverConnection, out List<SqlUser>? sqlUsers)
    {
        return _service.GetAllSqlUsers(serverConnection, out sqlUsers);
    }
    public OperationResult GetAllTables(SQLServerConnection serverConnection, SqlDatabase database, out List<Table>? tables, GetAllTablesAdvancedOptions? advancedOptions = null)
    {
        return _service.GetAllTables(serverConnection, database, out tables, advancedOptions);
    }
    public OperationResult GetDetailedDatabaseInfos(SQLServerConnection serverConnection, SqlDatabase sqlDatabase, out SqlDatabaseInfos? sqlUserInfo)
    {
        return _service.GetDetailedDatabaseInfos(serverConnection, sqlDatabase, out sqlUserInfo);
    }
    public OperationResult GetDetailedSqlServerInfos(SQLServerConnection serverConnection, out DetailedSqlServerInfo? sqlServerInfo)
    {
        return _service.GetDetailedSqlServerInfos(serverConnection, out sqlServerInfo);
    }
    public OperationResult GetDetailedSqlUserInfos(SQLServerConnection serverConnection, SqlUser sqlUser, out SqlUserInfo? sqlUserInfo)
    {
        return _service.GetDetailedSqlUserInfos(serverConnection, sqlUser, out sqlUserInfo);
    }
    /// <summary>
    /// The status arrives as a raw byte array and is returned without being interpreted here.
    /// </summary>
    public OperationResult GetServerStatus(out byte[]? serverStatus)
    {
        return _service.GetServerStatus(out serverStatus);
    }
    public OperationResult GetSqlServerInfos(SQLServerConnection serverConnection, out SqlServerInfo? sqlServerInfo)
    {
        return _service.GetSqlServerInfos(serverConnection, out sqlServerInfo);
    }
    /// <summary>
    /// The backend fills all three out parameters in one call; errors is declared non-nullable,
    /// unlike files and serverPaths.
    /// </summary>
    public OperationResult LoadFilesForPaths(Configuration configuration, out List<ManagedFile>? files, out List<DestinationPath>? serverPaths, out Dictionary<string, Exception> errors)

    {
        return _service.LoadFilesForPaths(configuration, out files, out serverPaths, out errors);
    }

    /// <summary>
    /// The async variants return the backend's task directly without awaiting it, so exceptions and
    /// cancellation surface when the caller awaits, and no refresh follows completion.
    /// </summary>
    public Task<(OperationResult OperationResult, DirectoryScanResult? DirectoryScanResult)> LoadFilesForDestinationPathAsync(Configuration configuration, DestinationPath path, CancellationToken cancellationToken = default)
    {
        return _service.LoadFilesForDestinationPathAsync(configuration, path, cancellationToken);
    }

    public Task<(OperationResult OperationResult, List<ManagedFile>? Files, List<DestinationPath>? ServerPaths, Dictionary<string, Exception> Errors)> LoadFilesForPathsAsync(Configuration configuration, CancellationToken cancellationToken = default)
    {
        return _service.LoadFilesForPathsAsync(configuration, cancellationToken);
    }
    public OperationResult ModifyDatabase(ModifyDatabaseTask modifyDatabaseTask)
    {
        return _service.ModifyDatabase(modifyDatabaseTask);
    }
    public OperationResult ModifySqlServerSettings(SQLServerConnection serverConnection, DetailedSqlServerInfo sqlServerInfo)
    {
        return _service.ModifySqlServerSettings(serverConnection, sqlServerInfo);
    }
}
