/*
 * Lists the databases of the selected SQL Server connection and tracks which of them is selected.
 * It listens on the messenger for connection changes and for finished worker tasks; both clear the
 * list and selection and start a background load through a BackendClient. Loads are chained on
 * _listDatabasesTask, so each one waits for the previous one to finish. A load fills the server
 * info, database list, drive infos and data path, and sets the busy, enabled and error flags.
 * Assigning the list restores the selection from the name saved in UiState, and the
 * selection-changed command writes that name back, broadcasts the selected database and refreshes
 * command availability.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.SqlWorker.Helper;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DataTransfer.DTO.Common;
using DriveInfo = ZENSANIA.DatabaseManager.Contracts.Model.DriveInfo;

namespace ZENSANIA.DatabaseManager.ViewModel
{
    public class DatabasesGridViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the most recent load. A new load is chained behind it, so two loads never overlap
        /// and their results arrive in the order they were requested.
        /// </summary>
        private Task _listDatabasesTask;
        private readonly ViewModelLocator _locator = new ViewModelLocator();
        /// <summary>
        /// Holds the log of the last connection attempt, as returned by the backend. It is set to
        /// null when an attempt starts, so an old log is never shown for a newer attempt.
        /// </summary>
        private List<LogEntry> _connectionLogEntries;

        public DatabasesGridViewModel()
        {
            // Every connection broadcast on the messenger resets the grid and starts a reload for
            // that connection, which may be null.
            MessengerInstance.Register<SQLServerConnection>(this, SqlServerConnectionChanged);
            // The collection is set before any load runs, so SelectedSqlDatabase and the command
            // checks never read a null collection.
            SelectedSqlDatabases = new ObservableCollection<SqlDatabase>();
            MessengerInstance.Register<ConfigurationWorkerStatus>(this, WorkerStatusChanged);
        }

        /// <summary>
        /// Reloads the connection currently selected in the servers grid. It takes the same path as
        /// a connection-change message, so the list and selection are cleared first and the saved
        /// selection is restored once the new list arrives.
        /// </summary>
        public void RefreshDatabases()
        {
            var connection = _locator.SqlServersGrid.SelectedSqlConnection;
            SqlServerConnectionChanged(connection);
        }

        /// <summary>
        /// These commands are read through the locator's MainRibbonPage on every access. Bindings
        /// on this view model therefore run the ribbon's commands, and the selection setters below
        /// refresh their CanExecute.
        /// </summary>
        public RelayCommand BackupDatabase => _locator.MainRibbonPage.BackupDatabase;
        public RelayCommand DeleteDatabase => _locator.MainRibbonPage.DeleteDatabase;
        
        public RelayCommand CreateDatabaseSnapshot => _locator.MainRibbonPage.CreateDatabaseSnapshot;
        public RelayCommand RestoreDatabaseSnapshot => _locator.MainRibbonPage.RestoreDatabaseSnapshot;
        public RelayCommand DropDatabaseSnapshot => _locator.MainRibbonPage.DropDatabaseSnapshot;
        public RelayCommand ApplyDatabaseSnapshot => _locator.MainRibbonPage.ApplyDatabaseSnapshot;
        
        public RelayCommand TruncateLog => _locator.MainRibbonPage.TruncateDatabase;
        public RelayCommand ShrinkDatabase => _locator.MainRibbonPage.ShrinkDatabase;
        public RelayCommand ModifyDatabase => _locator.MainRibbonPage.ModifyDatabase;
        public RelayCommand OpenWithQueryViewer => _locator.MainRibbonPage.OpenWithQueryViewer;
        public RelayCommand SetDbOwner => _locator.MainRibbonPage.SetDbOwner;
        public RelayCommand AttachDatabase => _locator.MainRibbonPage.AttachDatabase;
        public RelayCommand DetachDatabase => _locator.MainRibbonPage.DetachDatabase;
        public RelayCommand MoveDatabaseToServer => _locator.MainRibbonPage.MoveDatabaseToServer;
        public RelayCommand OpenDatabaseInfos => _locator.MainRibbonPage.OpenDatabaseInfos;
        public RelayCommand ChangeCompatibilityMode => _locator.MainRibbonPage.ChangeCompatibilityMode;
        public RelayCommand OpeneManagementStudio => _locator.MainRibbonPage.OpenDatabaseWithManagementStudio;

        private SqlServerInfo _sqlServerInfo;

        public SqlServerInfo SqlServerInfo
        {
            get => _sqlServerInfo;
            set
            {
                _sqlServerInfo = value;
                // The visibility flag follows the value, so clearing the server info also hides
                // its panel without a separate assignment.
                ServerInfoVisible = value != null;
                RaisePropertyChanged(() => SqlServerInfo);
            }
        }

        private bool _serverInfoVisible;

        public bool ServerInfoVisible
        {
            get => _serverInfoVisible;
            set
            {
                _serverInfoVisible = value;
                RaisePropertyChanged(() => ServerInfoVisible);
            }
        }

        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                RaisePropertyChanged(() => SearchText);
            }
        }
        
        private string _serverConnectionError;

        public string ServerConnectionError
        {
            get => _serverConnectionError;
            set
            {
                _serverConnectionError = value;
                RaisePropertyChanged(() => ServerConnectionError);
            }
        }

        private bool _hasConnectionError;

        public bool HasConnectionError
        {
            get => _hasConnectionError;
            set
            {
                _hasConnectionError = value;
                RaisePropertyChanged(() => HasConnectionError);
            }
        }

        private RelayCommand _showConnectionLog;

        public RelayCommand ShowConnectionLog
        {
            get
            {
                // The command is created on first access. It can execute only while
                // HasConnectionError is true, so the loader raises CanExecuteChanged after it
                // changes that flag.
                return _showConnectionLog ?? (_showConnectionLog = new RelayCommand(
                    ShowConnectionLog_Execute, () => HasConnectionError));
            }
        }

        private void ShowConnectionLog_Execute()
        {
            // The dialogs are created inside InvokeIfRequired because this command can also be
            // triggered after a load that ran on a worker thread.
            ThreadingHelper.InvokeIfRequired(() =>
            {
                // The full log dialog is shown only when the backend returned at least one entry.
                // A null or empty log falls through to the plain error dialog.
                if (_connectionLogEntries != null && _connectionLogEntries.Count > 0)
                {
                    var logDialog = new ExtendedLogDialog("Connection Log", 
                        "Detailed log of the SQL Server connection attempt:", 600, 900)
                    {
                        Owner = Application.Current.MainWindow
                    };
                    
                    logDialog.AddLogEntries(_connectionLogEntries);
                    logDialog.ShowDialog();
                }
                else
                {
                    // Fallback to a simple message if no detailed log entries are available
                    var exceptionDialog = new ExceptionDialog(
                        new Exception(ServerConnectionError ?? "Connection failed with no additional details.")
                        , Dialogs.Enum.SaveErrorReportType.NoErrorReportVisible, "Connection Error", null);

                    // Without this handler the quit action would not close the modal dialog, and
                    // ShowDialog would not return.
                    exceptionDialog.QuitEvent += exceptionDialog =>
                    {
                        exceptionDialog.Close();
                    };
                
                    exceptionDialog.ShowDialog();
                }
            });
        }
        
        private List<SqlDatabase> _sqlDatabaseList;

        public List<SqlDatabase> SqlDatabaseList
        {
            get => _sqlDatabaseList;
            set
            {
                // If the helper reports that it handled the assignment, by running the lambda that
                // re-enters this setter, the rest is skipped here, so the work below runs once and
                // runs inside the helper's call.
                if (ThreadingHelper.ExecuteOnUiThread(() => { SqlDatabaseList = value; }))
                {
                    return;
                }

                _sqlDatabaseList = value;
                // The grid gets the list first, so that it can show the selection restored below.
                RaisePropertyChanged(() => SqlDatabaseList);

                // A null or empty list gives an empty selection. SelectedSqlDatabase is then null,
                // and the commands that check it become disabled.
                if (value == null || !value.Any())
                {
                    SelectedSqlDatabases = new ObservableCollection<SqlDatabase>();
                }
                else
                {
                    // The last selected name is read from UiState and matched without regard to
                    // case. For example, a saved "sales" in a list of [Sales, Hr] selects Sales.
                    // If nothing matches, or no name was saved, the first database is selected.
                    string savedDbName =
                        _locator.UiState.GetValue(UiStateArea.LastUsedConnections, "SelectedDatabaseName");

                    if (!string.IsNullOrEmpty(savedDbName))
                    {
                        var savedDb = value.FirstOrDefault(x =>
                            x.Name.Equals(savedDbName, StringComparison.OrdinalIgnoreCase));

                        if (savedDb != null)
                        {
                            SelectedSqlDatabases = new ObservableCollection<SqlDatabase> { savedDb };
                        }
                        else
                        {
                            SelectedSqlDatabases = new ObservableCollection<SqlDatabase>
                            {
                                value.FirstOrDefault()
                            };
                        }
                    }
                    else
                    {
                        SelectedSqlDatabases = new ObservableCollection<SqlDatabase>
                        {
                            value.FirstOrDefault()
                        };
                    }
                }

                // The grid is enabled only when at least one database exists. For a null or empty
                // list it is disabled.
                DatabasesGridEnabled = value != null && value.Any();
            }
        }

        /// <summary>
        /// When several rows are selected, only the first one counts as the current database, both
        /// for the single-database commands and for the snapshot checks.
        /// </summary>
        public SqlDatabase SelectedSqlDatabase => SelectedSqlDatabases.FirstOrDefault();

        /// <summary>
        /// Both checks are false when nothing is selected, because the property pattern fails on
        /// null. Exactly one of them is true for a selected database.
        /// </summary>
        public bool SelectedDatabaseIsRegularDatabase =>
            SelectedSqlDatabase is { IsSnapshot: false };

        public bool SelectedDatabaseIsSnapshot =>
            SelectedSqlDatabase is { IsSnapshot: true };
        
        private ObservableCollection<SqlDatabase> _selectedSqlDatabases;

        public ObservableCollection<SqlDatabase> SelectedSqlDatabases
        {
            get => _selectedSqlDatabases;
            set
            {
                if (ThreadingHelper.ExecuteOnUiThread(() => { SelectedSqlDatabases = value; }))
                {
                    return;
                }

                // After the new collection is stored, the derived properties are raised and
                // CanExecute is re-evaluated on the ribbon commands that depend on the selection.
                // Without this, buttons would keep the state of the previous selection.
                _selectedSqlDatabases = value;
                RaisePropertyChanged(() => SelectedSqlDatabases);
                RaisePropertyChanged(() => SelectedSqlDatabase);

                RaisePropertyChanged(() => SelectedDatabaseIsRegularDatabase);
                RaisePropertyChanged(() => SelectedDatabaseIsSnapshot);
                
                BackupDatabase.RaiseCanExecuteChanged();
                DeleteDatabase.RaiseCanExecuteChanged();
                ShrinkDatabase.RaiseCanExecuteChanged();
                TruncateLog.RaiseCanExecuteChanged();
                CreateDatabaseSnapshot.RaiseCanExecuteChanged();
                RestoreDatabaseSnapshot.RaiseCanExecuteChanged();
                DropDatabaseSnapshot.RaiseCanExecuteChanged();
                ApplyDatabaseSnapshot.RaiseCanExecuteChanged();
            }
        }

        private RelayCommand _sqkDatabasesSelectionChanged;
        public RelayCommand SqlDatabasesSelectionChanged
        {
            get
            {
                return _sqkDatabasesSelectionChanged ?? (_sqkDatabasesSelectionChanged = new RelayCommand(
                    () =>
                    {
                        // A selected database's name is saved so that the next list load can
                        // restore it.
                        if (SelectedSqlDatabase != null)
                        {
                            _locator.UiState.SetValue(UiStateArea.LastUsedConnections, "SelectedDatabaseName",
                                SelectedSqlDatabase.Name);
                        }
                        else if (SqlDatabaseList != null && SqlDatabaseList.Any() && !ShowBusyIndicator)
                        {
                            _locator.UiState.SetValue(UiStateArea.LastUsedConnections, "SelectedDatabaseName", null);
                        }

                        // The selected database is broadcast on the messenger even when it is
                        // null, so listeners also learn that the selection was cleared.
                        MessengerInstance.Send(SelectedSqlDatabase);

                        RaisePropertyChanged(() => SelectedDatabaseIsRegularDatabase);
                        RaisePropertyChanged(() => SelectedDatabaseIsSnapshot);

                        // This command refreshes more commands than the SelectedSqlDatabases
                        // setter does, including the connection-string and compatibility commands.
                        BackupDatabase.RaiseCanExecuteChanged();
                        DeleteDatabase.RaiseCanExecuteChanged();
                        ShrinkDatabase.RaiseCanExecuteChanged();
                        TruncateLog.RaiseCanExecuteChanged();
                        GeneratePeldetecConnectionString.RaiseCanExecuteChanged();
                        ChangeCompatibilityMode.RaiseCanExecuteChanged();
                        CreateDatabaseSnapshot.RaiseCanExecuteChanged();
                        RestoreDatabaseSnapshot.RaiseCanExecuteChanged();
                        DropDatabaseSnapshot.RaiseCanExecuteChanged();
                        ApplyDatabaseSnapshot.RaiseCanExecuteChanged();
                    },
                    () => true));
            }
        }

        private RelayCommand _copyDatabaseName;
        public RelayCommand CopyDatabaseName
        {
            get
            {
                return _copyDatabaseName ?? (_copyDatabaseName = new RelayCommand(
                    CopyDatabaseName_Execute, CopyDatabaseName_CanExecute));
            }
        }

        private void CopyDatabaseName_Execute()
        {
            try
            {
                // Only the selected database name goes onto the clipboard. CanExecute makes sure a
                // database is selected.
                Clipboard.SetDataObject(SelectedSqlDatabase.Name);
            }
            catch (Exception e)
            {
                // Clipboard access can throw when the clipboard cannot be opened. The message is
                // shown in a box instead of propagating out of the command.
                DXMessageBox.Show(e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private bool CopyDatabaseName_CanExecute()
        {
            return SelectedSqlDatabase != null;
        }

        private RelayCommand _generatePeldetecConnectionString;
        public RelayCommand GeneratePeldetecConnectionString
        {
            get
            {
                return _generatePeldetecConnectionString ?? (_generatePeldetecConnectionString = new RelayCommand(
                    GeneratePeldetecConnectionString_Execute,
                    GeneratePeldetecConnectionString_CanExecute));
            }
        }

        private void GeneratePeldetecConnectionString_Execute()
        {
            var sqlHelper = new SqlHelper();

            // The SQL connection is built from the server connection currently selected in the
            // servers grid and the selected database name, with the helper's third argument set to
            // true.
            var con = sqlHelper.BuildSqlConnection(_locator.SqlServersGrid.SelectedSqlConnection,
                SelectedSqlDatabase.Name, true);

            // The connection string is wrapped in an add element whose name is
            // SqlNormeRexConnectionString. Only its ConnectionString text is inserted, without XML
            // escaping.
            var result =
                "<add name=\"SqlNormeRexConnectionString\" connectionString=\"" + con.ConnectionString + "\" />";

            // Spaced keyword names are joined. For example, "Multiple Active Result Sets=True"
            // becomes "MultipleActiveResultSets=True".
            result = result.Replace("Multiple Active Result Sets", "MultipleActiveResultSets");

            try
            {
                Clipboard.SetDataObject(result);
            }
            catch (Exception e)
            {
               DXMessageBox.Show(e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private bool GeneratePeldetecConnectionString_CanExecute()
        {
            return (SelectedSqlDatabase != null);
        }

        private RelayCommand _generatePeldetecConnectionStringJson;
        public RelayCommand GeneratePeldetecConnectionStringJson
        {
            get
            {
                return _generatePeldetecConnectionStringJson ?? (_generatePeldetecConnectionStringJson = new RelayCommand(
                    GeneratePeldetecConnectionStringJson_Execute,
                    GeneratePeldetecConnectionStringJson_CanExecute));
            }
        }

        private void GeneratePeldetecConnectionStringJson_Execute()
        {
            var sqlHelper = new SqlHelper();

            // Backslashes are doubled so that the value is a valid JSON string. For example, a
            // data source of HOST\INST is written as HOST\\INST.
            var con = sqlHelper.BuildSqlConnection(_locator.SqlServersGrid.SelectedSqlConnection,
                    SelectedSqlDatabase.Name, true)
                .ConnectionString.Replace("\\", "\\\\") ?? "";

            // The result is a single "default" key-value line with a trailing newline, without
            // surrounding braces.
            var result = "\"default\": \"" + con + "\"\n";

            try
            {
                Clipboard.SetDataObject(result);
            }
            catch (Exception e)
            {
                DXMessageBox.Show(e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private bool GeneratePeldetecConnectionStringJson_CanExecute()
        {
            return (SelectedSqlDatabase != null);
        }

        #region LoadingSpinner
        private bool _showBusyIndicator;

        public bool ShowBusyIndicator
        {
            get => _showBusyIndicator;
            set
            {
                _showBusyIndicator = value;
                RaisePropertyChanged(() => ShowBusyIndicator);
            }
        }

        private bool _databasesGridEnabled;

        public bool DatabasesGridEnabled
        {
            get => _databasesGridEnabled;
            set
            {
                _databasesGridEnabled = value;
                RaisePropertyChanged(() => DatabasesGridEnabled);
            }
        }

        private string _loadingText;

        public string LoadingText
        {
            // The text always has a value. If nothing or only whitespace is set, it reads
            // "Loading...". For example, a connection name SRV01 gives "Loading SRV01...".
            get => string.IsNullOrWhiteSpace(_loadingText) ? "Loading..." : $"Loading {_loadingText}...";
            set
            {
                _loadingText = value;
                RaisePropertyChanged(() => LoadingText);
            }
        }
        #endregion
        
        private List<DriveInfo> _sqlServerDriveInfos;

        public List<DriveInfo> SqlServerDriveInfos
        {
            get => _sqlServerDriveInfos;
            set
            {
                _sqlServerDriveInfos = value;
                RaisePropertyChanged(() => SqlServerDriveInfos);
            }
        }

        private string _sqlServerDatabasePath;

        public string SqlServerDatabasePath
        {
            get => _sqlServerDatabasePath;
            set
            {
                _sqlServerDatabasePath = value;
                RaisePropertyChanged(() => SqlServerDatabasePath);
            }
        }
        
        private RelayCommand _loaded;

        public RelayCommand Loaded
        {
            get
            {
                return _loaded ?? (_loaded = new RelayCommand(
                    Loaded_Execute,
                    () => true));
            }
        }

        private void Loaded_Execute()
        {
            // The view's load runs the same reset-and-reload path as a connection change, using
            // the connection currently selected in the servers grid.
            SqlServerConnectionChanged(_locator.SqlServersGrid.SelectedSqlConnection);
        }

        /// <summary>
        /// Holds the Id of the last finished task that was handled. Its initial value is only a
        /// starting point for the comparison below.
        /// </summary>
        private Guid _lastTaskId = Guid.Empty;

        private void WorkerStatusChanged(ConfigurationWorkerStatus workerStatus)
        {
            // Only the last entry of TaskFinished is looked at. A null status, a null list or an
            // empty list gives null, and nothing happens.
            var latestTask = workerStatus?.TaskFinished?.LastOrDefault();

            // Status messages can repeat the same finished task. Comparing its Id with the last
            // one handled makes each task trigger at most one refresh.
            if (latestTask != null && latestTask?.Id != _lastTaskId)
            {
                // Only the task types listed below change the databases or server settings and
                // cause a reload. Other types are ignored.
                switch (latestTask.TaskType)
                {
                    case Contracts.Model.TaskType.CreateDatabase:
                    case Contracts.Model.TaskType.ModifyDatabase:
                    case Contracts.Model.TaskType.LoadSettings:
                    case Contracts.Model.TaskType.SaveSettings:
                    case Contracts.Model.TaskType.ShrinkDatabase:
                    case Contracts.Model.TaskType.SetDbOwner:
                    case Contracts.Model.TaskType.SetDbVersion:
                    case Contracts.Model.TaskType.BackupFiles:
                    case Contracts.Model.TaskType.DeleteOldBackups:
                    case Contracts.Model.TaskType.DeleteDatabase:
                    case Contracts.Model.TaskType.TruncateLog:
                    case Contracts.Model.TaskType.ReleaseUnallocatedSpace:
                    case Contracts.Model.TaskType.DetachDb:
                    case Contracts.Model.TaskType.SetDbRecoveryMod:
                    case Contracts.Model.TaskType.BackupDb:
                    case Contracts.Model.TaskType.BackupDbAndFiles:
                    case Contracts.Model.TaskType.SetDbCompatibility:
                    case Contracts.Model.TaskType.RestoreDatabase:
                    case Contracts.Model.TaskType.SqlVersionindependentRestore:
                    case Contracts.Model.TaskType.CreateSnapshot:
                    case Contracts.Model.TaskType.DropSnapshot:
                    case Contracts.Model.TaskType.ApplySnapshot:
                        RefreshDatabases();
                        break;
                }

                // The Id is recorded even for task types that cause no reload, so the same task is
                // not examined again.
                _lastTaskId = latestTask.Id;
            }
        }

        private void SqlServerConnectionChanged(SQLServerConnection sqlServerConnection)
        {
            if (sqlServerConnection == null)
            {
                SqlDatabaseList = [];
                SqlServerInfo = null;
            }

            // The list is cleared before the load starts. The grid shows no stale databases while
            // the new ones are fetched, and the selection restore in the list setter is skipped
            // for this empty state.
            SqlDatabaseList = null;

            SelectedSqlDatabases = new ObservableCollection<SqlDatabase>();

            // If an earlier load exists, the new one waits for it. The outer task blocks on the
            // previous task and then starts the inner load.
            if (_listDatabasesTask != null)
            {
                var previousTask = _listDatabasesTask;
                _listDatabasesTask = Task.Factory.StartNew(() =>
                {
                    // ReSharper disable once AccessToModifiedClosure
                    Task.WaitAll(previousTask);
                    
                    return Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            LoadSqlDatabases(sqlServerConnection);
                        }
                        catch (Exception e)
                        {
                            ThreadingHelper.InvokeIfRequired(() =>
                            {
                                DatabasesGridEnabled = false;
                                var exceptionDialog = new ExceptionDialog
                                (e, Dialogs.Enum.SaveErrorReportType.NoErrorReportVisible, "Error Connecting to Server");

                                exceptionDialog.QuitEvent += exceptionDialog =>
                                {
                                    exceptionDialog.Close();
                                };

                                exceptionDialog.ShowDialog();
                            });

                            _listDatabasesTask = null;
                        }
                    });
                }).Unwrap();
            }
            else
            {
                // This is the first load. With no earlier task to wait for, it starts directly and
                // relies on the exception handling inside LoadSqlDatabases.
                _listDatabasesTask = Task.Factory.StartNew(() =>
                {
                    LoadSqlDatabases(sqlServerConnection);
                });
            }
        }

        private void LoadSqlDatabases(SQLServerConnection sqlServerConnection)
        {
            try
            {
                // A null connection loads nothing. The list and selection were already cleared by
                // the caller.
                if (sqlServerConnection == null) return;

                // The grid is disabled and the busy indicator is shown before the backend call, so
                // the user cannot act on the list while it is replaced.
                DatabasesGridEnabled = false;
                ShowBusyIndicator = true;
                HasConnectionError = false;
                _connectionLogEntries = null;

                LoadingText = sqlServerConnection.Name;

                var client = new Helper.BackendClient(
                    _locator.ServersGrid.SelectedConfiguration.ServerAdress,
                    _locator.ServersGrid.SelectedConfiguration.IsLocalHost);

                // The backend returns a result with a success flag and log entries, and hands the
                // server info back through the out parameter.
                var result = client.GetSqlServerInfos(sqlServerConnection, out var serverInfo);

                // The log is kept whether or not the call succeeded, so the connection log command
                // can show it after a failure.
                _connectionLogEntries = result.LogEntries;

                if (result.Successful)
                {
                    SqlServerInfo = serverInfo;

                    // The list is assigned while the busy flag is still set. As a result, the
                    // selection-changed command does not clear the saved name while the selection
                    // is restored.
                    SqlDatabaseList = SqlServerInfo?.SqlDatabases;
                    SqlServerDriveInfos = SqlServerInfo?.DriveInfos;
                    SqlServerDatabasePath = SqlServerInfo?.DatabasesPath;

                    ServerConnectionError = null;
                    HasConnectionError = false;
                   
                    ShowBusyIndicator = false;
                    DatabasesGridEnabled = true;
                }
                else
                {
                    // On failure, everything from the previous server is cleared and the error
                    // flag is set. The grid stays disabled, and the connection log command becomes
                    // available.
                    SqlServerInfo = null;
                    SqlDatabaseList = new List<SqlDatabase>();
                    ServerConnectionError =    "Could not connect to the SQL Server.\n" +
                                               "Please check the connection log for more details.";
                    HasConnectionError = true;
                    SqlServerDriveInfos = null;
                    SqlServerDatabasePath = null;
                    
                    ShowBusyIndicator = false;
                    DatabasesGridEnabled = false;
                }
                
                // CanExecuteChanged is raised through InvokeIfRequired because this method runs on
                // a worker thread. The field is used directly, so nothing happens if the command
                // was never created.
                ThreadingHelper.InvokeIfRequired(() =>
                {
                    _showConnectionLog?.RaiseCanExecuteChanged();
                });
            }
            catch (Exception e)
            {
                // An exception here sets the error flag and keeps its message, so the log
                // command can show the failure.
                ShowBusyIndicator = false;
                DatabasesGridEnabled = false;
                // The exception's message becomes the connection error. The log entries stay null
                // if the exception happened before the backend returned, so the log command shows
                // this message in the plain error dialog.
                ServerConnectionError = e.Message;
                HasConnectionError = true;
                Console.WriteLine(e);
                ThreadingHelper.InvokeIfRequired(() =>
                {
                    _showConnectionLog?.RaiseCanExecuteChanged();
                });
            }
        }

    }
}
