/*
 * Declares the WCF service contract for a database manager. It covers server inspection and
 * settings, queueing file and database tasks, browsing databases, tables, users and columns,
 * running queries, and discovery, attach and detach calls. Every operation returns an
 * OperationResult, and any further data comes back through out parameters, which WCF carries in
 * the reply message. Task operations receive task objects whose IMSDETask fields name the target
 * server connection and database.
 */
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.MethodOptionClasses;
using ZENSANIA.DatabaseManager.Contracts.Model.Tasks;
using ZENSANIA.DataTransfer.DTO.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

namespace ZENSANIA.DatabaseManager.Contracts.Interface
{
    /// <summary>
    /// Database Manager Interfaces
    /// </summary>
    [ServiceContract]
    public interface IMsdeManager2
    {
        #region Methods

        #region Server and instances

        /// <summary>
        /// Retrieves information about <paramref name="msdeServerStatus"/>.
        /// </summary>
        /// <param name="msdeServerStatus">The MSDE server status.</param>
        /// <returns></returns>
        [OperationContract]
        OperationResult GetServerStatus(out byte[] msdeServerStatus);

        /// <summary>
        /// Fills only the summary SqlServerInfo for the given connection; the detailed form comes
        /// from GetDetailedSqlServerInfos.
        /// </summary>
        [OperationContract]
        OperationResult GetSqlServerInfos(SQLServerConnection serverConnection, out SqlServerInfo sqlServerInfo);

        [OperationContract]
        OperationResult GetDetailedSqlServerInfos(SQLServerConnection serverConnection, out DetailedSqlServerInfo sqlServerInfo);

        /// <summary>
        /// Takes the same DetailedSqlServerInfo type that GetDetailedSqlServerInfos returns, so a
        /// caller can read it, edit it and send it back here.
        /// </summary>
        [OperationContract]
        OperationResult ModifySqlServerSettings(SQLServerConnection serverConnection, DetailedSqlServerInfo sqlServerInfo);

        #endregion

        #region Files and tasks

        /// <summary>
        /// Returns the files and server paths for a Configuration together with a dictionary of
        /// exceptions keyed by string, so one call can report results and failures side by side.
        /// </summary>
        [OperationContract]
        OperationResult LoadFilesForPaths(Configuration configuration, out List<MsdeFile> msdeFiles, out List<DestinationPath> serverPaths, out Dictionary<string, Exception> errors);

        /// <summary>
        /// Backup and restore take the general IMSDETask interface, while the other task operations
        /// below take concrete task classes.
        /// </summary>
        [OperationContract]
        OperationResult AddBackupTask(IMSDETask msdeTask);

        [OperationContract]
        OperationResult AddRestoreTask(IMSDETask msdeTask);

        [OperationContract]
        OperationResult AddMoveDatabaseToServerTask(MoveDatabaseToServerTask msdeTask);

        /// <summary>
        /// Unlike the neighbouring operations, this one has no Add prefix in its name, though it
        /// still takes a task object.
        /// </summary>
        [OperationContract]
        OperationResult MoveDatabaseFilesTask(MoveDatabaseFilesTask msdeTask);

        [OperationContract]
        OperationResult DeleteDatabase(DeleteDatabaseTask databaseTask);

        [OperationContract]
        OperationResult ModifyDatabase(ModifyDatabaseTask modifyDatabaseTask);

        [OperationContract]
        OperationResult AddTruncateLogTask(TruncateLogTask truncateLogTask);

        [OperationContract]
        OperationResult AddShrinkDatabaseTask(ShrinkDatabaseTask shrinkDatabaseTask);

        [OperationContract]
        OperationResult AddSetDbOwnerTask(SetDbOwnerTask setDbOwnerTask);

        /// <summary>
        /// Both file-system operations address their target through a DestinationPath, the same
        /// type LoadFilesForPaths returns as serverPaths.
        /// </summary>
        [OperationContract]
        OperationResult CreateDirectory(DestinationPath destinationPath, string folderName);

        [OperationContract]
        OperationResult DeleteFile(DestinationPath destinationPath, MsdeFile file);

        #endregion

        #region Databases and Tables

        /// <summary>
        /// databaseDetails is passed in as an input list; forUser is optional and is null when the
        /// caller omits it.
        /// </summary>
        [OperationContract]
        OperationResult GetAllDatabases(SQLServerConnection serverConnection, List<SqlDatabaseDetails> databaseDetails, out List<SqlDatabase> databases, string forUser = null);

        /// <summary>
        /// advancedOptions is optional and is null when omitted.
        /// </summary>
        [OperationContract]
        OperationResult GetAllTables(SQLServerConnection serverConnection, SqlDatabase database, out List<Table> tables, GetAllTablesAdvancedOptions advancedOptions = null);

        [OperationContract]
        OperationResult GetAllSqlUsers(SQLServerConnection serverConnection, out List<SqlUser> sqlUsers);

        [OperationContract]
        OperationResult GetDetailedSqlUserInfos(SQLServerConnection serverConnection, SqlUser sqlUser, out SqlUserInfo sqlUserInfo);

        [OperationContract]
        OperationResult GetDetailedDatabaseInfos(SQLServerConnection serverConnection, SqlDatabase sqlDatabase, out SqlDatabaseInfos sqlUserInfo);

        [OperationContract]
        OperationResult GetAllColums(SQLServerConnection serverConnection, SqlDatabase database, Table table, out List<Column> columns);

        /// <summary>
        /// Runs the given query text against the chosen database and hands the result back as a
        /// DataTable.
        /// </summary>
        [OperationContract]
        OperationResult ExecuteQuery(SQLServerConnection serverConnection, SqlDatabase database, string query, out DataTable dataTable);

        #endregion

        #region complex files operations

        [OperationContract]
        OperationResult AddArchiveTask(ArchiveInZipTask msdeTask);

        #endregion

        #region discover tasks

        /// <summary>
        /// The discover, attach and detach operations each pair one parameter object with a
        /// matching out return-parameter object, instead of taking loose arguments.
        /// </summary>
        [OperationContract]
        OperationResult DiscoverSqlServers(DiscoverSqlServersParameter discoverSqlServersParameter, out DiscoverSqlServersReturnParameter discoverSqlServersReturnParameter);

        [OperationContract]
        OperationResult AttachDatabase(AttachDatabaseParameter attachDatabaseParameter, out AttachDatabaseReturnParameter attachDatabaseReturnParameter);
        
        [OperationContract]
        OperationResult BatchAttachDatabase(BatchAttachDatabaseParameter parameter, out BatchAttachDatabaseReturnParameter returnParameter);

        [OperationContract]
        OperationResult DetachDatabase(DetachDatabaseParameter detachDatabaseParameter, out DetachDatabaseReturnParameter detachDatabaseReturnParameter);

        [OperationContract]
        OperationResult AttachFolder(AttachFolderParameter parameter, out AttachFolderReturnParameter returnParameter);

        #endregion

        #endregion
    }
}
