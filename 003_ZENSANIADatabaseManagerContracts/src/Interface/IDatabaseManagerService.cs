/*
 * Declares the back end the UI talks to: the Add methods hand tasks to the worker's queue, while
 * the others act at once against a SQL Server or destination paths. ActiveTask and the
 * finished-task lists let callers follow the queue, and GetServerStatus returns the worker status
 * as bytes. The async scan methods return their data in tuples next to the OperationResult, since
 * an async implementation cannot declare out parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.MethodOptionClasses;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DataTransfer.DTO.Common;

namespace ZENSANIA.DatabaseManager.Contracts.Interface
{
    /// <summary>
    /// The DatabaseManager back end (successor of IMsdeManager2): queues tasks and
    /// answers direct calls. Every operation returns an OperationResult and passes data back through
    /// out parameters.
    /// </summary>
    public interface IDatabaseManagerService
    {
        /// <summary>
        /// Gets the task that runs now, or null.
        /// </summary>
        ITask ActiveTask { get; }

        /// <summary>
        /// Gets the finished tasks as plain <see cref="TaskBase"/> copies.
        /// </summary>
        List<TaskBase> FinishedTaskBases { get; }

        /// <summary>
        /// Gets or sets the finished tasks.
        /// </summary>
        List<ITask> FinishedTasks { get; set; }

        /// <summary>
        /// Queues the task of each Add method.
        /// </summary>
        OperationResult AddApplySnapshotTask(ApplySnapshotTask applySnapshotTask);

        /// <summary>
        /// Each Add method takes a typed task object, so the caller builds and fills the task
        /// before queueing it.
        /// </summary>
        OperationResult AddArchiveTask(ArchiveInZipTask task);

        /// <summary>
        /// Backup, restore and custom-plugin tasks are passed as a plain ITask, so the
        /// implementation, not the signature, decides which concrete task types are accepted.
        /// </summary>
        OperationResult AddBackupTask(ITask task);

        OperationResult AddCreateSnapshotTask(CreateSnapshotTask createSnapshotTask);

        OperationResult AddCustomPluginTask(ITask task);

        OperationResult AddDropSnapshotTask(DropSnapshotTask dropSnapshotTask);

        OperationResult AddMoveDatabaseToServerTask(MoveDatabaseToServerTask task);

        OperationResult AddRestoreSnapshotTask(RestoreSnapshotTask restoreSnapshotTask);

        OperationResult AddRestoreTask(ITask task);

        OperationResult AddSetDbOwnerTask(SetDbOwnerTask setDbOwnerTask);

        OperationResult AddShrinkDatabaseTask(ShrinkDatabaseTask shrinkDatabaseTask);

        OperationResult AddTruncateLogTask(TruncateLogTask truncateLogTask);

        /// <summary>
        /// Named without the Add prefix, yet like the Add methods it takes a task object and
        /// returns only an OperationResult.
        /// </summary>
        OperationResult MoveDatabaseFilesTask(MoveDatabaseFilesTask task);

        OperationResult AttachDatabase(AttachDatabaseParameter attachDatabaseParameter, out AttachDatabaseReturnParameter attachDatabaseReturnParameter);

        OperationResult AttachFolder(AttachFolderParameter parameter, out AttachFolderReturnParameter returnParameter);

        /// <summary>
        /// Takes the DetachedDatabasesCollection that DetachDatabase returns, so databases detached
        /// together can be attached again in one call below a new LocalBasePath.
        /// </summary>
        OperationResult BatchAttachDatabase(BatchAttachDatabaseParameter parameter, out BatchAttachDatabaseReturnParameter returnParameter);

        OperationResult CreateDirectory(DestinationPath destinationPath, string folderName);

        /// <summary>
        /// Takes a task object directly instead of through an Add method, as ModifyDatabase does.
        /// </summary>
        OperationResult DeleteDatabase(DeleteDatabaseTask databaseTask);

        OperationResult DeleteFile(DestinationPath destinationPath, ManagedFile file);

        OperationResult DetachDatabase(DetachDatabaseParameter detachDatabaseParameter, out DetachDatabaseReturnParameter detachDatabaseReturnParameter);

        OperationResult DiscoverSqlServers(DiscoverSqlServersParameter discoverSqlServersParameter, out DiscoverSqlServersReturnParameter discoverSqlServersReturnParameter);

        /// <summary>
        /// The query runs against the given database, and its rows come back as a DataTable.
        /// </summary>
        OperationResult ExecuteQuery(SQLServerConnection serverConnection, SqlDatabase database, string query, out DataTable dataTable);

        OperationResult GetAllColums(SQLServerConnection serverConnection, SqlDatabase database, Table table, out List<Column> columns);

        /// <summary>
        /// databaseDetails selects which SqlDatabaseDetails are read for each database; forUser is
        /// optional and null by default.
        /// </summary>
        OperationResult GetAllDatabases(SQLServerConnection serverConnection, List<SqlDatabaseDetails> databaseDetails, out List<SqlDatabase> databases, string forUser = null);

        OperationResult GetAllSqlUsers(SQLServerConnection serverConnection, out List<SqlUser> sqlUsers);

        /// <summary>
        /// advancedOptions is optional and null by default.
        /// </summary>
        OperationResult GetAllTables(SQLServerConnection serverConnection, SqlDatabase database, out List<Table> tables, GetAllTablesAdvancedOptions advancedOptions = null);

        OperationResult GetDetailedDatabaseInfos(SQLServerConnection serverConnection, SqlDatabase sqlDatabase, out SqlDatabaseInfos sqlUserInfo);

        OperationResult GetDetailedSqlServerInfos(SQLServerConnection serverConnection, out DetailedSqlServerInfo sqlServerInfo);

        OperationResult GetDetailedSqlUserInfos(SQLServerConnection serverConnection, SqlUser sqlUser, out SqlUserInfo sqlUserInfo);

        /// <summary>
        /// Serializes the worker status (<see cref="ConfigurationWorkerStatus"/>) into <paramref name="serverStatus"/>.
        /// </summary>
        OperationResult GetServerStatus(out byte[] serverStatus);

        /// <summary>
        /// A lighter counterpart of GetDetailedSqlServerInfos, returning SqlServerInfo instead of
        /// DetailedSqlServerInfo.
        /// </summary>
        OperationResult GetSqlServerInfos(SQLServerConnection serverConnection, out SqlServerInfo sqlServerInfo);

        /// <summary>
        /// Scans every destination path of the configuration and returns the exceptions in a
        /// dictionary keyed by string, separately from the OperationResult.
        /// </summary>
        OperationResult LoadFilesForPaths(Configuration configuration, out List<ManagedFile> files, out List<DestinationPath> serverPaths, out Dictionary<string, Exception> errors);

        /// <summary>
        /// Scans a single destination path and returns its DirectoryScanResult; the token allows
        /// cancelling the scan.
        /// </summary>
        Task<(OperationResult OperationResult, DirectoryScanResult DirectoryScanResult)> LoadFilesForDestinationPathAsync(Configuration configuration, DestinationPath path, CancellationToken cancellationToken = default);

        /// <summary>
        /// Async form of LoadFilesForPaths, returning the same four values as a named tuple.
        /// </summary>
        Task<(OperationResult OperationResult, List<ManagedFile> Files, List<DestinationPath> ServerPaths, Dictionary<string, Exception> Errors)> LoadFilesForPathsAsync(Configuration configuration, CancellationToken cancellationToken = default);

        OperationResult ModifyDatabase(ModifyDatabaseTask modifyDatabaseTask);

        /// <summary>
        /// Takes the DetailedSqlServerInfo that GetDetailedSqlServerInfos returns, so settings can
        /// be read, changed and written back.
        /// </summary>
        OperationResult ModifySqlServerSettings(SQLServerConnection serverConnection, DetailedSqlServerInfo sqlServerInfo);
    }
}
