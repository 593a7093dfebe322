/*
 * Backs the dialog that shows details of the SQL server selected in the SQL servers grid, along
 * with its logins, their databases and the server settings. The Loaded command fetches server info
 * and the login list on two background tasks. Picking a login loads its databases and then its
 * login details; picking a database loads its details. Each load sets its loading flag through
 * ThreadingHelper.InvokeIfRequired, builds a BackendClient from the servers grid's selected
 * configuration and calls it on the background thread, then publishes the result and clears the
 * flag the same way. Editing settings raises ServerManipulationStarted, which enables
 * ModifyServerSettings until a save is attempted.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Dialogs.Enum;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.Properties;

namespace ZENSANIA.DatabaseManager.ViewModel.Dialog
{
    public class SqlServerDetailsViewModel : ViewModelBase
    {
        private ViewModelLocator _locator = new ViewModelLocator();

        /// <summary>
        /// Computed on every access, so each load method reads the grid selection again when it
        /// calls the backend instead of using a value captured when the dialog loaded.
        /// </summary>
        private SQLServerConnection SelectedSqlServer => new ViewModelLocator().SqlServersGrid.SelectedSqlConnection;

        private string _settingsTitle;
        /// <summary>
        /// These setters raise PropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public string SettingsTitle { get => _settingsTitle; set { _settingsTitle = value; RaisePropertyChanged(() => SettingsTitle); } }
        private List<SqlUser> _sqlUserList;
        public List<SqlUser> SqlUserList { get => _sqlUserList; set { _sqlUserList = value; RaisePropertyChanged(() => SqlUserList); } }

        private SqlUser _selectedSqlUser;
        public SqlUser SelectedSqlUser
        {
            get => _selectedSqlUser;
            set
            {
                // The field is set before the task starts, so the stale-result checks in
                // LoadDatabasesForUser and LoadSqlUserInfo compare against this user.
                _selectedSqlUser = value;
                // Each selection starts its own background task and nothing cancels an earlier
                // one; results that arrive after another login has been chosen are discarded.
                if (value != null)
                    Task.Factory.StartNew(
                        () =>
                        {
                            // Both loads run one after the other on the same task, so login
                            // details are requested only after the database list has returned.
                            LoadDatabasesForUser(value);
                            LoadSqlUserInfo(value);
                        });

                RaisePropertyChanged(() => SelectedSqlUser);
            }
        }

        private bool _sqlUsersLoading;
        public bool SqlUsersLoading { get => _sqlUsersLoading; set { _sqlUsersLoading = value; RaisePropertyChanged(() => SqlUsersLoading); } }

        private List<SqlDatabase> _assingnedDatabasesList;
        public List<SqlDatabase> AssingnedDatabasesList { get => _assingnedDatabasesList; set { _assingnedDatabasesList = value; RaisePropertyChanged(() => AssingnedDatabasesList); } }

        private SqlDatabase _selectedAssingnedDatabase;
        /// <summary>
        /// The database details load has no selection check. When several loads are in flight,
        /// SqlDatabaseInfos shows the one that finishes last.
        /// </summary>
        public SqlDatabase SelectedAssingnedDatabase { get => _selectedAssingnedDatabase; set { _selectedAssingnedDatabase = value; RaisePropertyChanged(() => SelectedAssingnedDatabase); if (value != null) Task.Factory.StartNew(() => { LoadSqlDatabaseInfo(value); }); } }

        private bool _databsesIsLoading;
        public bool DatabsesIsLoading { get => _databsesIsLoading; set { _databsesIsLoading = value; RaisePropertyChanged(() => DatabsesIsLoading); } }

        private DetailedSqlServerInfo _detailedSqlServerInfo;
        public DetailedSqlServerInfo DetailedSqlServerInfo { get => _detailedSqlServerInfo; set { _detailedSqlServerInfo = value; RaisePropertyChanged(() => DetailedSqlServerInfo); } }

        private bool _sqlServerIsManipulated;
        /// <summary>
        /// Re-evaluates ModifyServerSettings, whose CanExecute reads this flag's backing field.
        /// </summary>
        public bool SqlServerIsManipulated { get => _sqlServerIsManipulated; set { _sqlServerIsManipulated = value; RaisePropertyChanged(() => SqlServerIsManipulated); ModifyServerSettings.RaiseCanExecuteChanged(); } }

        private bool _serverinfoIsLoading;
        public bool ServerinfoIsLoading { get => _serverinfoIsLoading; set { _serverinfoIsLoading = value; RaisePropertyChanged(() => ServerinfoIsLoading); } }

        private SqlUserInfo _sqlUserInfos;
        public SqlUserInfo SqlUserInfos { get => _sqlUserInfos; set { _sqlUserInfos = value; RaisePropertyChanged(() => SqlUserInfos); } }

        private bool _sqlUserInfosLoading;
        public bool SqlUserInfosLoading { get => _sqlUserInfosLoading; set { _sqlUserInfosLoading = value; RaisePropertyChanged(() => SqlUserInfosLoading); } }

        private SqlDatabaseInfos _sqlDatabaseInfos;
        public SqlDatabaseInfos SqlDatabaseInfos { get => _sqlDatabaseInfos; set { _sqlDatabaseInfos = value; RaisePropertyChanged(() => SqlDatabaseInfos); } }

        private bool _sqlDatabaseInfosLoading;
        public bool SqlDatabaseInfosLoading { get => _sqlDatabaseInfosLoading; set { _sqlDatabaseInfosLoading = value; RaisePropertyChanged(() => SqlDatabaseInfosLoading); } }
        //Commands



        private RelayCommand _modifyServerSettings;
        public RelayCommand ModifyServerSettings => _modifyServerSettings ?? (_modifyServerSettings = new RelayCommand(ModifyServerSettings_Execute, () => { return _sqlServerIsManipulated; }));

        private void ModifyServerSettings_Execute()
        {
            ModifySqlServer();
            // Cleared after the save attempt whether it succeeded or not, so saving stays disabled
            // until ServerManipulationStarted runs again.
            SqlServerIsManipulated = false;
        }

        private void ModifySqlServer()
        {
            // The save runs synchronously on the thread that executes the command. The loading bar
            // stays up until any error dialog is closed.
            LoadingBar.Show("Saving Server Settings");
            var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
                _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            OperationResult result;
            // Sends the DetailedSqlServerInfo object this view model currently holds, including
            // any edits bound to it since it was loaded.
            result = client.ModifySqlServerSettings(SelectedSqlServer, DetailedSqlServerInfo);
            if (!result.Successful)
            {
                var isDialog = new ExceptionDialog(result.GetException(), SaveErrorReportType.NoErrorReportVisible, "Modify Error", "Could not modify database settings. Please check exception for more Details");
                // The dialog closes itself when it raises QuitEvent, and ShowDialog returns only
                // after that.
                isDialog.QuitEvent += (ExceptionDialog exceptionDialog) => { exceptionDialog.Close(); };
                isDialog.ShowDialog();
            }
            LoadingBar.Hide();
        }

        private RelayCommand _loadedCommand;
        public RelayCommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new RelayCommand(LoadedCommand_Execute, () => { return true; }));

        private void LoadedCommand_Execute()
        {
            // Sets the title synchronously, then starts the server info and login loads as
            // independent tasks whose completion order is not fixed.
            SettingsTitle = SelectedSqlServer.Name + " Properies";
            Task.Factory.StartNew(LoadSqlServerInfo);
            Task.Factory.StartNew(LoadSqlUsers);
        }

        private RelayCommand _serverManipulationStarted;
        public RelayCommand ServerManipulationStarted => _serverManipulationStarted ?? (_serverManipulationStarted = new RelayCommand(ServerManipulationStarted_Execute, () => { return true; }));

        private void ServerManipulationStarted_Execute()
        {
            SqlServerIsManipulated = true;
            ModifyServerSettings.RaiseCanExecuteChanged();
        }

        //Load Data
        private void LoadSqlUsers()
        {
            List<SqlUser> sqlUsers;
            // The flag is set before the backend call, so bindings can show progress while the
            // request is pending.
            ThreadingHelper.InvokeIfRequired(() => { return SqlUsersLoading = true; });
            var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
                _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            client.GetAllSqlUsers(SelectedSqlServer, out sqlUsers);
            // The list and the flag change together in one dispatched callback.
            ThreadingHelper.InvokeIfRequired(() => { SqlUserList = sqlUsers; SqlUsersLoading = false; });
        }
        private void LoadSqlServerInfo()
        {
            DetailedSqlServerInfo serverInto;
            ThreadingHelper.InvokeIfRequired(() => { return ServerinfoIsLoading = true; });
            var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
                _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            client.GetDetailedSqlServerInfos(SelectedSqlServer, out serverInto);
            ThreadingHelper.InvokeIfRequired(() => { DetailedSqlServerInfo = serverInto; ServerinfoIsLoading = false; });
        }
        private void LoadSqlUserInfo(SqlUser sqlUser)
        {
            SqlUserInfo userInfos;
            ThreadingHelper.InvokeIfRequired(() => { return SqlUserInfosLoading = true; });
            var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
                 _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            client.GetDetailedSqlUserInfos(SelectedSqlServer, sqlUser, out userInfos);
            // Discards the result if another login was selected in the meantime. Example: pick A,
            // then B; A's result arrives while _selectedSqlUser is B, ReferenceEquals fails, and
            // the callback returns, leaving SqlUserInfosLoading for B's task to clear. The
            // comparison is by reference, so an equal but separate SqlUser object counts as a
            // different selection. If nothing is selected, the result is still applied.
            ThreadingHelper.InvokeIfRequired(() => { if (_selectedSqlUser != null && !ReferenceEquals(sqlUser, _selectedSqlUser)) return; SqlUserInfos = userInfos; SqlUserInfosLoading = false; });
        }
        private void LoadSqlDatabaseInfo(SqlDatabase sqlDatabase)
        {
            SqlDatabaseInfos sqlDatabaseInfos;
            ThreadingHelper.InvokeIfRequired(() => { return SqlDatabaseInfosLoading = true; });
            var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
                _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            client.GetDetailedDatabaseInfos(SelectedSqlServer, sqlDatabase, out sqlDatabaseInfos);
            ThreadingHelper.InvokeIfRequired(() => { SqlDatabaseInfos = sqlDatabaseInfos; SqlDatabaseInfosLoading = false; });
        }

        private void LoadDatabasesForUser(SqlUser sqlUser)
        {
            List<SqlDatabase> databases;
            ThreadingHelper.InvokeIfRequired(() => { return DatabsesIsLoading = true; });
            var client = new BackendClient(_locator.ServersGrid.SelectedConfiguration.ServerAdress,
                _locator.ServersGrid.SelectedConfiguration.IsLocalHost);
            // Requests databases with their user details, filtered by this login's name. The
            // SelectedSqlUser setter only starts this load with a non-null user.
            client.GetAllDatabases(SelectedSqlServer, new List<SqlDatabaseDetails> { SqlDatabaseDetails.Users }, out databases, sqlUser?.Username);
            // Uses the same stale-selection rule as LoadSqlUserInfo, applied to the database list
            // and its loading flag.
            ThreadingHelper.InvokeIfRequired(() => { if (_selectedSqlUser != null && !ReferenceEquals(sqlUser, _selectedSqlUser)) return; AssingnedDatabasesList = databases; DatabsesIsLoading = false; });
        }

    }
}
