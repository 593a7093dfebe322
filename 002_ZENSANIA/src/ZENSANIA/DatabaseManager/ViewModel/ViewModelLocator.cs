/*
 * Hands out one lazily created instance of each view model and of the backend and UI state
 * services. Every instance sits in a static field, so any number of locator objects, including
 * ones that view models create for themselves, return the same instances. All creation and Cleanup
 * go through one lock on SyncRoot, so two threads cannot each build their own copy. Cleanup drops
 * every cached instance, and the next read of a property builds a fresh one, while references
 * taken earlier keep pointing at the old objects.
 */
using ZENSANIA.DatabaseManager.Contracts.Interface;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using ZENSANIA.DatabaseManager.ViewModel.Ribbon;

namespace ZENSANIA.DatabaseManager.ViewModel;

public class ViewModelLocator
{
    #region member

    /// <summary>
    /// Shared by every getter and by Cleanup; Monitor locks are reentrant, so a constructor run
    /// inside a getter can read other locator properties on the same thread without deadlocking.
    /// </summary>
    private static readonly object SyncRoot = new();

    #endregion

    #region properties

    private static IDatabaseManagerService? _backend;
    public IDatabaseManagerService Backend
    {
        get
        {
            lock (SyncRoot)
            {
                // The backend is resolved from the composition root's service container rather
                // than constructed here; the first resolved instance is cached and reused until
                // Cleanup.
                return _backend ??= AppCompositionRoot.GetRequiredService<IDatabaseManagerService>();
            }
        }
    }

    private static IUiStatePersistenceService? _uiState;
    public IUiStatePersistenceService UiState
    {
        get
        {
            lock (SyncRoot)
            {
                // Holds saved UI values, such as the selected SQL connection id kept by the SQL
                // servers grid.
                return _uiState ??= new UiStatePersistenceService();
            }
        }
    }

    private static BackupDatabaseDialogViewModel? _backupDatabaseDialog;
    public BackupDatabaseDialogViewModel BackupDatabaseDialog
    {
        get
        {
            lock (SyncRoot)
            {
                return _backupDatabaseDialog ??= new BackupDatabaseDialogViewModel();
            }
        }
    }

    private static DatabasesGridViewModel? _databasesGrid;
    public DatabasesGridViewModel DatabasesGrid
    {
        get
        {
            lock (SyncRoot)
            {
                return _databasesGrid ??= new DatabasesGridViewModel();
            }
        }
    }

    private static FilesTreeViewModel? _filesTree;
    public FilesTreeViewModel FilesTree
    {
        get
        {
            lock (SyncRoot)
            {
                return _filesTree ??= new FilesTreeViewModel();
            }
        }
    }

    private static MainViewModel? _main;
    public MainViewModel Main
    {
        get
        {
            lock (SyncRoot)
            {
                return _main ??= new MainViewModel();
            }
        }
    }

    private static MainRibbonPageViewModel? _mainRibbonPage;
    public MainRibbonPageViewModel MainRibbonPage
    {
        get
        {
            lock (SyncRoot)
            {
                return _mainRibbonPage ??= new MainRibbonPageViewModel();
            }
        }
    }

    private static ManageConfigurationDialogViewModel? _manageConfigurationDialog;
    public ManageConfigurationDialogViewModel ManageConfigurationDialog
    {
        get
        {
            lock (SyncRoot)
            {
                return _manageConfigurationDialog ??= new ManageConfigurationDialogViewModel();
            }
        }
    }

    private static ManageDestinationPathDialogViewModel? _manageDestinationPath;
    public ManageDestinationPathDialogViewModel ManageDestinationPath
    {
        get
        {
            lock (SyncRoot)
            {
                return _manageDestinationPath ??= new ManageDestinationPathDialogViewModel();
            }
        }
    }

    private static ManageSqlConnectionDialogViewModel? _manageSqlConnectionDialog;
    public ManageSqlConnectionDialogViewModel ManageSqlConnectionDialog
    {
        get
        {
            lock (SyncRoot)
            {
                return _manageSqlConnectionDialog ??= new ManageSqlConnectionDialogViewModel();
            }
        }
    }

    private static MoveDatabaseToServerDialogViewModel? _moveDatabaseToServerDialog;
    public MoveDatabaseToServerDialogViewModel MoveDatabaseToServerDialog
    {
        get
        {
            lock (SyncRoot)
            {
                return _moveDatabaseToServerDialog ??= new MoveDatabaseToServerDialogViewModel();
            }
        }
    }

    private static RestoreDatabaseDialogViewModel? _restoreDatabaseDialog;
    public RestoreDatabaseDialogViewModel RestoreDatabaseDialog
    {
        get
        {
            lock (SyncRoot)
            {
                return _restoreDatabaseDialog ??= new RestoreDatabaseDialogViewModel();
            }
        }
    }

    private static ScriptTemplateManagerViewModel? _scriptTemplateManager;
    public ScriptTemplateManagerViewModel ScriptTemplateManager
    {
        get
        {
            lock (SyncRoot)
            {
                return _scriptTemplateManager ??= new ScriptTemplateManagerViewModel();
            }
        }
    }

    private static ServersGridViewModel? _serversGrid;
    public ServersGridViewModel ServersGrid
    {
        get
        {
            lock (SyncRoot)
            {
                // Built on first read; SqlServersGridViewModel reads the selected configuration
                // while it is being constructed, so reading SqlServersGrid first also creates this
                // instance inside the same lock.
                return _serversGrid ??= new ServersGridViewModel();
            }
        }
    }

    private static SettingsDialogViewModel? _settingsDialog;
    public SettingsDialogViewModel SettingsDialog
    {
        get
        {
            lock (SyncRoot)
            {
                return _settingsDialog ??= new SettingsDialogViewModel();
            }
        }
    }

    private static SqlServerDetailsViewModel? _sqlServerDetails;
    public SqlServerDetailsViewModel SqlServerDetails
    {
        get
        {
            lock (SyncRoot)
            {
                return _sqlServerDetails ??= new SqlServerDetailsViewModel();
            }
        }
    }

    private static SqlServersGridViewModel? _sqlServersGrid;
    public SqlServersGridViewModel SqlServersGrid
    {
        get
        {
            lock (SyncRoot)
            {
                // The constructor loads the connections and restores the saved selection while the
                // lock is held.
                return _sqlServersGrid ??= new SqlServersGridViewModel();
            }
        }
    }

    private static StatusViewModel? _status;
    public StatusViewModel Status
    {
        get
        {
            lock (SyncRoot)
            {
                // Construction registers for worker status messages, so status updates reach this
                // view model only after this property has been read once.
                return _status ??= new StatusViewModel();
            }
        }
    }

    #endregion

    #region cleanup

    /// <summary>
    /// Resets all cached fields, including the backend and UI state, under the lock, so no getter
    /// can see a partly cleared set.
    /// </summary>
    public static void Cleanup()
    {
        lock (SyncRoot)
        {
            _backend = null;
            _backupDatabaseDialog = null;
            _databasesGrid = null;
            _filesTree = null;
            _main = null;
            _mainRibbonPage = null;
            _manageConfigurationDialog = null;
            _manageDestinationPath = null;
            _manageSqlConnectionDialog = null;
            _moveDatabaseToServerDialog = null;
            _restoreDatabaseDialog = null;
            _scriptTemplateManager = null;
            _serversGrid = null;
            _settingsDialog = null;
            _sqlServerDetails = null;
            _sqlServersGrid = null;
            _status = null;
            _uiState = null;
        }
    }

    #endregion
}
