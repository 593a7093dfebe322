/*
 * Backs the main ribbon. It exposes RelayCommands that are each created on first access, and it
 * re-evaluates their CanExecute state whenever the messenger reports a new selection. There are
 * four selection messages: configuration, SQL server connection, database, and file-tree contents.
 * Grid selections and UI state are reached through a ViewModelLocator, and settings live in
 * StaticAppSettings. The settings commands follow one pattern: fill a dialog view model, show the
 * dialog, and write values back only when the dialog result is true. Importing settings, restoring
 * a settings backup and resetting the layout all end by closing the application.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Force.DeepCloner;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Helper;
using static ZENSANIA.DatabaseManager.Helper.PluginHelper;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.View.Dialog;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using Microsoft.Win32;

namespace ZENSANIA.DatabaseManager.ViewModel.Ribbon;

public partial class MainRibbonPageViewModel : ViewModelBase
{
    /// <summary>
    /// Every lookup of grid selections, configurations and UI state in this class goes through this
    /// locator.
    /// </summary>
    private readonly ViewModelLocator _locator = new();

    /// <summary>
    /// The expression body reads the locator's Main property on every access, so nothing is cached
    /// here.
    /// </summary>
    private MainViewModel _mainViewModel => _locator.Main;

    #region Command Fields

    private RelayCommand<string> _moveServerConnection;
    private RelayCommand _duplicateConfiguration;
    private RelayCommand _exportConfiguration;
    private RelayCommand _importConfiguration;
    private const int SnapshotDialogWidth = 760;
    private const int SnapshotDialogValueWidth = 420;
    private RelayCommand _refreshDatabases;
    private RelayCommand _deleteDatabase;
    private RelayCommand _modifyDatabase;
    private RelayCommand _openWithQueryViewer;
    private RelayCommand _openManagementStudio;
    private RelayCommand _openDatabaseInfos;
    private RelayCommand _changeCompatibilityMode;
    private RelayCommand _restoreDatabase;
    private RelayCommand _restoreDatabaseFromFile;
    private RelayCommand _backupDatabase;
    private RelayCommand _createDatabaseSnapshot;
    private RelayCommand _restoreDatabaseSnapshot;
    private RelayCommand _dropDatabaseSnapshot;
    private RelayCommand _applyDatabaseSnapshot;
    private RelayCommand _moveDatabaseToServer;
    private RelayCommand _shrinkDatabase;
    private RelayCommand _truncateDatabase;
    private RelayCommand _setDbOwner;
    private RelayCommand _attachDatabase;
    private RelayCommand _batchAttachDatabases;
    private RelayCommand _attachFolder;
    private RelayCommand _detachDatabase;
    private RelayCommand<EdsPlugin> _executeCustomPlugin;
    private RelayCommand _refreshFiles;
    private RelayCommand _deleteFile;
    private RelayCommand _addFolder;
    private RelayCommand _openInExplorer;
    private RelayCommand _archiveFile;
    private RelayCommand _addDestinationPath;
    private RelayCommand _manageDestinationPath;
    private RelayCommand _deleteDestinationPath;
    private RelayCommand<string> _moveDestinationPathConnection;
    private RelayCommand _addSqlConnection;
    private RelayCommand _deleteSqlConnection;
    private RelayCommand _editSqlConnection;
    private RelayCommand<string> _moveSqlConnection;
    private RelayCommand _openServerInfo;
    private RelayCommand _openSqlServerWithManagementStudio;

    #endregion

    #region Contructor
    public MainRibbonPageViewModel()
    {
        // The messenger routes by message type, so each Configuration, SQLServerConnection,
        // SqlDatabase or ManagedFile collection sent through it reaches the matching handler
        // below. The handlers ignore the payload and only tell WPF to re-query command state.
        MessengerInstance.Register<Configuration>(this, ServerSelectionChanged);
        MessengerInstance.Register<SQLServerConnection>(this, SqlServerSelectionChanged);
        MessengerInstance.Register<SqlDatabase>(this, SqlDatabaseSelectionChanged);
        MessengerInstance.Register<ObservableCollection<ManagedFile>>(this, FileTreeSelectionChanged);
    }

    #endregion

    #region SqlDatabase Selection Changed

    /// <summary>
    /// The flags and CanExecute checks read the current selection from the databases grid, not from
    /// the sqlDatabase argument. The two PropertyChanged notifications come first so that bindings
    /// to the regular/snapshot flags refresh together with the commands.
    /// </summary>
    private void SqlDatabaseSelectionChanged(SqlDatabase sqlDatabase)
    {
        RaisePropertyChanged(() => SelectedDatabaseIsRegularDatabase);
        RaisePropertyChanged(() => SelectedDatabaseIsSnapshot);
        DeleteDatabase.RaiseCanExecuteChanged();
        BackupDatabase.RaiseCanExecuteChanged();
        CreateDatabaseSnapshot.RaiseCanExecuteChanged();
        RestoreDatabaseSnapshot.RaiseCanExecuteChanged();
        DropDatabaseSnapshot.RaiseCanExecuteChanged();
        ApplyDatabaseSnapshot.RaiseCanExecuteChanged();
        ShrinkDatabase.RaiseCanExecuteChanged();
        TruncateDatabase.RaiseCanExecuteChanged();
        SetDbOwner.RaiseCanExecuteChanged();
        ModifyDatabase.RaiseCanExecuteChanged();
        OpenWithQueryViewer.RaiseCanExecuteChanged();
        OpenDatabaseWithManagementStudio.RaiseCanExecuteChanged();
        DetachDatabase.RaiseCanExecuteChanged();
        MoveDatabaseToServer.RaiseCanExecuteChanged();
        OpenDatabaseInfos.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// The comparison is null-aware: with no selection, `null == false` is false. Worked cases:
    /// selection null gives regular=false and snapshot=false; IsSnapshot false gives regular=true
    /// and snapshot=false; IsSnapshot true gives regular=false and snapshot=true.
    /// </summary>
    public bool SelectedDatabaseIsRegularDatabase => _locator.DatabasesGrid.SelectedSqlDatabase?.IsSnapshot == false;
    
    public bool SelectedDatabaseIsSnapshot => _locator.DatabasesGrid.SelectedSqlDatabase?.IsSnapshot == true;

    #endregion

    #region File Tree Selection Changed
    /// <summary>
    /// The collection argument is not used. Each command listed here decides its own availability
    /// when WPF re-queries it after RaiseCanExecuteChanged.
    /// </summary>
    private void FileTreeSelectionChanged(ObservableCollection<ManagedFile> observableCollection)
    {
        BackupDatabase.RaiseCanExecuteChanged();
        RestoreDatabase.RaiseCanExecuteChanged();
        DeleteFile.RaiseCanExecuteChanged();
        AddFolder.RaiseCanExecuteChanged();
        ArchiveFile.RaiseCanExecuteChanged();
        ManageDestinationPath.RaiseCanExecuteChanged();
        DeleteDestinationPath.RaiseCanExecuteChanged();
        MoveDestinationPath.RaiseCanExecuteChanged();
        OpenInExplorer.RaiseCanExecuteChanged();
    }

    #endregion

    #region Sql Server Selection Changed

    /// <summary>
    /// Re-queries the commands that depend on which SQL server connection is selected; the
    /// connection argument itself is not read.
    /// </summary>
    private void SqlServerSelectionChanged(SQLServerConnection sqlServerConnection)
    {
        AddSqlConnection.RaiseCanExecuteChanged();
        DeleteSqlConnection.RaiseCanExecuteChanged();
        RefreshDatabases.RaiseCanExecuteChanged();
        DeleteDatabase.RaiseCanExecuteChanged();
        EditSqlConnection.RaiseCanExecuteChanged();
        RestoreDatabase.RaiseCanExecuteChanged();
        RestoreDatabaseFromFile.RaiseCanExecuteChanged();
        BackupDatabase.RaiseCanExecuteChanged();
        ShrinkDatabase.RaiseCanExecuteChanged();
        OpenDatabaseWithManagementStudio.RaiseCanExecuteChanged();
        AttachDatabase.RaiseCanExecuteChanged();
        MoveSqlConnection.RaiseCanExecuteChanged();
    }

    #endregion

    #region Server Selection Changed

    /// <summary>
    /// Runs when a different configuration is selected and re-queries every command whose
    /// availability depends on the configuration, its servers, files or destinations.
    /// </summary>
    private void ServerSelectionChanged(Configuration configuration)
    {
        DeleteConfiguration.RaiseCanExecuteChanged();
        EditConfiguration.RaiseCanExecuteChanged();
        RefreshDatabases.RaiseCanExecuteChanged();
        AddSqlConnection.RaiseCanExecuteChanged();
        DeleteDatabase.RaiseCanExecuteChanged();
        DeleteSqlConnection.RaiseCanExecuteChanged();
        EditConfiguration.RaiseCanExecuteChanged();
        RestoreDatabase.RaiseCanExecuteChanged();
        RefreshFiles.RaiseCanExecuteChanged();
        DeleteDatabase.RaiseCanExecuteChanged();
        BackupDatabase.RaiseCanExecuteChanged();
        ShrinkDatabase.RaiseCanExecuteChanged();
        OpenDatabaseWithManagementStudio.RaiseCanExecuteChanged();
        AddDestinationPath.RaiseCanExecuteChanged();
        ManageDestinationPath.RaiseCanExecuteChanged();
        DeleteDestinationPath.RaiseCanExecuteChanged();
        DuplicateConfiguration.RaiseCanExecuteChanged();
        ExportConfiguration.RaiseCanExecuteChanged();
        MoveServerConnection.RaiseCanExecuteChanged();
    }

    #endregion

    #region Server

    #region AddServerConnection

    private RelayCommand _addConnection;
    /// <summary>
    /// The CanExecute delegate always returns true, so adding a configuration is possible even when
    /// none exist or none is selected.
    /// </summary>
    public RelayCommand AddConfiguration => _addConnection ?? (_addConnection = new RelayCommand(AddConnection_Execute, () => true));
    private void AddConnection_Execute()
    {
        // The constructor flag is true only when the configurations list is empty, for example
        // when the first configuration is being created.
        var mvm =
            new ZENSANIA.DatabaseManager.ViewModel.Dialog.ManageConfigurationDialogViewModel(!_locator.ServersGrid.ConfigurationsList.Any());
        var od = new ZENSANIA.DatabaseManager.Model.OpenDialog(typeof(ZENSANIA.DatabaseManager.View.Dialog.ManageConfigurationDialog), mvm);
        // DialogResult is read right after Send returns. The OpenDialog recipient must therefore
        // show the dialog modally and set DialogResult before returning.
        MessengerInstance.Send(od);

        if (od.DialogResult == true)
        {
            _locator.ServersGrid.ConfigurationsList.Add(mvm.Configuration);

            // The new entry is selected by an Id lookup in the list. If two entries share that Id,
            // FirstOrDefault picks the earlier one.
            _locator.ServersGrid.SelectedConfiguration =
                _locator.ServersGrid.ConfigurationsList.FirstOrDefault(x => x.Id == mvm.Configuration.Id);
        }
    }

    #endregion

    #region DeleteConnection

    private RelayCommand _deleteConnection;
    public RelayCommand DeleteConfiguration => _deleteConnection ?? (_deleteConnection = new RelayCommand(DeleteConnection_Execute, DeleteConnection_CanExecute));
    private void DeleteConnection_Execute()
    {
        // The last argument makes No the default button, so pressing Enter does not delete.
        var confirm = ZENSANIA.DatabaseManager.Dialogs.DXMessageBox.Show(
            "Do you realy want to delete the selected configuration with all its servers and destinations?", "Confirm",
            System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning, System.Windows.MessageBoxResult.No);

        if (confirm == System.Windows.MessageBoxResult.Yes)
        {
            // The selected configuration is removed as a whole, together with everything it holds.
            // Selection then moves to the first remaining entry, or to null when the list is now
            // empty.
            _locator.ServersGrid.ConfigurationsList.Remove(_locator.ServersGrid.SelectedConfiguration);

            _locator.ServersGrid.SelectedConfiguration = _locator.ServersGrid.ConfigurationsList.FirstOrDefault();
        }
    }

    /// <summary>
    /// Returns true only while a configuration is selected. This check is also the CanExecute for
    /// EditConfiguration.
    /// </summary>
    private bool DeleteConnection_CanExecute() => new ViewModelLocator().ServersGrid.SelectedConfiguration != null;

    #endregion

    #region EditConfiguration
    private RelayCommand _editConnection;
    /// <summary>
    /// Editing is enabled under exactly the same condition as deleting: some configuration must be
    /// selected.
    /// </summary>
    public RelayCommand EditConfiguration =>
        _editConnection ?? (_editConnection = new RelayCommand(EditConnection_Execute, DeleteConnection_CanExecute));

    #endregion

    #endregion

    #region Plugins

    private List<EdsPlugin> _plugins;

    public List<EdsPlugin> Plugins
    {
        get => _plugins;
        set
        {
            // The equality check is by reference for lists. Assigning the same list instance
            // raises no notification, even if its contents changed.
            if (_plugins == value)
                return;

            _plugins = value;
            RaisePropertyChanged(() => Plugins);
        }
    }

    private bool _pluginsVisible;

    public bool PluginsVisible
    {
        get => _pluginsVisible;
        set
        {
            if (_pluginsVisible == value)
                return;

            _pluginsVisible = value;
            RaisePropertyChanged(() => PluginsVisible);
        }
    }

    #endregion

    #region Event Handler

    private RelayCommand _loadedCommand;

    public RelayCommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new RelayCommand(LoadedCommand_Execute, () => true));

    /// <summary>
    /// Runs when the ribbon is loaded, copying the plugin list from the application-wide helper.
    /// PluginsVisible is true only when that list is non-null and holds at least one plugin.
    /// </summary>
    private void LoadedCommand_Execute()
    {
        Plugins = StaticAppSettings.PluginHelper.Plugins;
        PluginsVisible = Plugins?.Any() == true;
    }
    #endregion

    #region Settings

    private RelayCommand _applicationSettings;
    private RelayCommand _manageScriptTemplates;
    private RelayCommand _exportSettings;
    private RelayCommand _importSettings;
    private RelayCommand _restoreBackupSettings;
    private RelayCommand _restoreDefaultLayout;

    public RelayCommand ApplicationSettings => _applicationSettings ?? (_applicationSettings = new RelayCommand(ApplicationSettings_Execute, () => true));
    private void ApplicationSettings_Execute()
    {
        // The dialog edits copies. The password list is copied into a new collection, Servers
        // via ToList, and the backup excludes entry by entry, so a cancelled dialog changes nothing.
        var viewModel = new SettingsDialogViewModel
        {
            AllowOnlyOneInstance = StaticAppSettings.Settings.OnlyOneInstance,
            ConfigurationsList = StaticAppSettings.Settings.Servers.ToList(),
            MinimizeToTray = StaticAppSettings.Settings.MinimizeToTray,
            MinimizeToTryOnClosing = StaticAppSettings.Settings.MinimizeOnClose,
            PasswordList = StaticAppSettings.Settings.PasswordList?.Passwords != null ? new(StaticAppSettings.Settings.PasswordList.Passwords) : [],
            BackupExcludeSettings = StaticAppSettings.Settings.BackupExcludeSettingses != null ? new(StaticAppSettings.Settings.BackupExcludeSettingses.Select(x => x.DeepClone())) : [],
            SelectedConfiguration = StaticAppSettings.Settings.SelectedConnectionAtStartup
        };
        var od = new ZENSANIA.DatabaseManager.Model.OpenDialog(typeof(SettingsDialog), viewModel);
        MessengerInstance.Send(od);
        if (od.DialogResult == true)
        {
            // This block runs only on a confirmed dialog. ConfigurationsList only feeds the
            // dialog's startup choice, so only SelectedConfiguration is written back, not the
            // list.
            StaticAppSettings.Settings.OnlyOneInstance = viewModel.AllowOnlyOneInstance;
            StaticAppSettings.Settings.MinimizeOnClose = viewModel.MinimizeToTryOnClosing;
            StaticAppSettings.Settings.MinimizeToTray = viewModel.MinimizeToTray;
            StaticAppSettings.Settings.SelectedConnectionAtStartup = viewModel.SelectedConfiguration;
            // The stored PasswordList is replaced with a new object that wraps a fresh list copied
            // from the dialog's collection.
            StaticAppSettings.Settings.PasswordList = new Contracts.Model.PasswordList
            {
                Passwords = viewModel.PasswordList.ToList()
            };
            // This stores the dialog's collection of deep-cloned exclude entries, including any
            // edits the user made in the dialog.
            StaticAppSettings.Settings.BackupExcludeSettingses = viewModel.BackupExcludeSettings;

            // The single-instance setting takes effect at once: the named-pipe server is started
            // or stopped to match the new value, without a restart.
            if (viewModel.AllowOnlyOneInstance)
            {
                NamedPipeHelper.StartServer();
            }
            else
            {
                NamedPipeHelper.StopServer();
            }
        }
    }

    public RelayCommand ManageScriptTemplates => _manageScriptTemplates ?? (_manageScriptTemplates = new RelayCommand(ManageScriptTemplates_Execute, () => true));
    /// <summary>
    /// The owner is the main window when one exists, which centres the dialog over it; otherwise
    /// the dialog is centred on the screen.
    /// </summary>
    private void ManageScriptTemplates_Execute()
    {
        var viewModel = new ScriptTemplateManagerViewModel();
        var dialog = new ScriptTemplateManagerDialog
        {
            DataContext = viewModel,
            Owner = System.Windows.Application.Current?.MainWindow,
            WindowStartupLocation = System.Windows.Application.Current?.MainWindow != null
                ? System.Windows.WindowStartupLocation.CenterOwner
                : System.Windows.WindowStartupLocation.CenterScreen
        };
        // The Closed handler is attached before the blocking ShowDialog call, so Cleanup runs on
        // the view model however the dialog is closed.
        dialog.Closed += (_, _) => viewModel.Cleanup();
        dialog.ShowDialog();
    }

    public RelayCommand ExportSettings => _exportSettings ?? (_exportSettings = new RelayCommand(ExportSettings_Execute, () => true));
    /// <summary>
    /// Asks for a target path, defaulting to Settings.json. Cancelling returns early without
    /// calling the export service.
    /// </summary>
    private void ExportSettings_Execute()
    {
        var dialog = new SaveFileDialog
        {
            DefaultExt = "json",
            FileName = "Settings.json",
            Filter = "JSON Settings (*.json)|*.json|All files (*.*)|*.*"
        };

        var result = dialog.ShowDialog();

        if (result != true)
            return;

        // Export returns a result object rather than throwing. Its ShortMessage is shown when
        // Successful is false.
        var operationResult = StaticAppSettings.SettingsService.Export(dialog.FileName);

        if (operationResult.Successful)
            DXMessageBox.Show("Successfully exported Settings.", "Export");
        else
            DXMessageBox.Show("Could not export File:\n" + operationResult.ShortMessage, "Export Error",
                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
    }

    public RelayCommand ImportSettings => _importSettings ?? (_importSettings = new RelayCommand(ImportSettings_Execute, () => true));
    /// <summary>
    /// Accepts JSON files and also .config/.xml files under the legacy filter. A cancelled file
    /// dialog or a declined confirmation leaves the settings untouched.
    /// </summary>
    private void ImportSettings_Execute()
    {
        var dialog = new OpenFileDialog
        {
            DefaultExt = "json",
            Filter = "JSON Settings (*.json)|*.json|Legacy Settings (*.config;*.xml)|*.config;*.xml|All files (*.*)|*.*"
        };

        var result = dialog.ShowDialog();

        if (result != true)
            return;

        var confirm = DXMessageBox.Show("Do you realy want to overwrite your current settings and restart this applicaiton?", "Confirm",
           System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning);

        if (confirm != System.Windows.MessageBoxResult.Yes)
            return;

        var imported = StaticAppSettings.SettingsService.Import(dialog.FileName);

        // Success requires both the Successful flag and a non-null Value. Only then is the
        // application closed; on failure it keeps running with the current settings.
        if (imported.Successful && imported.Value != null)
        {
            DXMessageBox.Show("Settings imported, please restart application.", "Restore", System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Information);
            App.CloseApplication();
        }
        else
        {
            DXMessageBox.Show("Could not import File:\n" + imported.ShortMessage, "Import Error",
                System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
    }

    public RelayCommand RestoreBackupSettings => _restoreBackupSettings ?? (_restoreBackupSettings = new RelayCommand(RestoreBackupSettings_Execute, CanRestoreBackupSettings));
    /// <summary>
    /// WPF may call this check repeatedly, and each call asks the service for the backup list. A
    /// null SettingsService, a failed call, a null list or an empty list all yield false.
    /// </summary>
    private static bool CanRestoreBackupSettings()
    {
        var backups = StaticAppSettings.SettingsService?.GetBackups();

        if (backups?.Successful == true)
        {
            var backupsValue = backups.Value;
            return backupsValue != null && backupsValue.Any();
        }

        return false;
    }
    private void RestoreBackupSettings_Execute()
    {
        var backups = StaticAppSettings.SettingsService.GetBackups();

        // The backup list is fetched and checked again because it may have changed since
        // CanExecute last ran.
        if (!backups.Successful || backups.Value == null || !backups.Value.Any())
            return;

        var formDialog = new FormDialog("Please select backup file")
        {
            LabelHorizontalAlignment = System.Windows.TextAlignment.Left,
            DescriptionWidth = 100
        };
        // The backup objects are boxed into a list of object for the radio group, which displays
        // each one by its SettingsFileName property.
        var item = formDialog.AddRadioGroup("Settings Backup", backups.Value.ToList<object>(), width: 300, displayMember: nameof(ZENSANIA.SerializeHelper.Model.SettingsBackupFile.SettingsFileName));

        var result = formDialog.ShowDialog(System.Windows.MessageBoxButton.YesNo);

        // Yes means restore. Any other answer leaves the settings and the application unchanged.
        if (result == System.Windows.MessageBoxResult.Yes)
        {
            // The chosen radio item is cast back to SettingsBackupFile and passed to the service,
            // which returns a result object instead of throwing.
            var settings = StaticAppSettings.SettingsService.RestoreBackup((ZENSANIA.SerializeHelper.Model.SettingsBackupFile)item.SelectedItem);

            if (settings.Successful && settings.Value != null)
            {
                DXMessageBox.Show("Settings restored, please restart application.", "Restore", System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Information);
                App.CloseApplication();
            }
            else
            {
                DXMessageBox.Show("Could not load backup", "Restore",
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }
    }

    public RelayCommand RestoreDefaultLayout => _restoreDefaultLayout ?? (_restoreDefaultLayout = new RelayCommand(RestoreDefaultLayout_Execute, () => true));
    /// <summary>
    /// Asks for confirmation before wiping the stored layout, because the reset also shuts the
    /// application down.
    /// </summary>
    private void RestoreDefaultLayout_Execute()
    {
        var confirm = DXMessageBox.Show(
            "Are you sure you want to reset the UI layout to defaults?\n" +
            "This will clear window sizes, positions, splitters, tree selections, and side panel states, and shut down the application so you can restart with defaults.",
            "Reset Layout",
            System.Windows.MessageBoxButton.YesNo,
            System.Windows.MessageBoxImage.Question);

        if (confirm != System.Windows.MessageBoxResult.Yes)
            return;

        // The stored UI state is cleared before the application closes, so the next start has no
        // saved layout to load.
        _locator.UiState.Clear();

        DXMessageBox.Show(
            "Layout has been reset. The application will now close.",
            "Layout Reset",
            System.Windows.MessageBoxButton.OK,
            System.Windows.MessageBoxImage.Information);

        App.CloseApplication();
    }

    #endregion
}
