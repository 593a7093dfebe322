/*
 * Backs the main window of a tool that prepares a workbench folder from G3 and G2 database data
 * and imports from it again. It holds the form fields, runs connection checks, export and import
 * through injected services, and writes field changes into a shared settings object. That object
 * is the settings service's Current or, without a service, StaticAppSettings.Settings, and the
 * _isApplyingSettings flag suppresses persistence and follow-up work while stored values are
 * loaded into properties. Settings that belong to one workbench path are kept as snapshots in the
 * settings' WorkbenchLocations dictionary, keyed by the normalized path, and swapped in when
 * another path is remembered. Connection checks and the script documentation permission check run
 * asynchronously and discard results whose inputs changed before they finished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using NormeRex.G3.Trolley.Services.Database;
using NormeRex.G3.Trolley.Services.Export;
using NormeRex.G3.Trolley.Services.Import;
using NormeRex.G3.Trolley.Services.UI;
using NormeRex.G3.Trolley.Services.Workbench;
using NormeRex.G3.Trolley.Settings;
using NormeRex.G3.Trolley.UI;
using Microsoft.SqlServer.Management.Smo;

namespace NormeRex.G3.Trolley.ViewModels;

public partial class MainViewModel : ObservableObject
{
    /// <summary>
    /// The placeholder that always heads CustomerScriptRepositories; choosing it means no customer
    /// repository, and it is stored in settings as an empty string.
    /// </summary>
    public const string NoCustomerScriptRepositoryOption = "No repository";
    private const string NormeRexExecutableFilter = "Executable files (*.exe)|*.exe|All files (*.*)|*.*";
    /// <summary>
    /// Most entries kept in NormeRexExecutableHistory; inserting at the front of a full list trims
    /// the last entry.
    /// </summary>
    internal const int NormeRexExecutableHistoryLimit = 10;
    internal const int WorkbenchRepositoryHistoryLimit = 10;
    /// <summary>
    /// Shown through ScriptDocumentationExportWarning when the permission check reports that the
    /// selected G3 user cannot export script documentation.
    /// </summary>
    internal const string ScriptDocumentationExportDeniedMessage =
        "This user cannot access script documentation. Export will not write documentation files.";

    private readonly ICustomerScriptRepositoryCatalogService _customerScriptRepositoryCatalogService;
    private readonly IFolderPicker _folderPicker;
    private readonly IFilePicker _filePicker;
    private readonly IClipboardService _clipboardService;
    private readonly IDatabaseConnectionService _databaseConnectionService;
    private readonly IExportService _exportService;
    private readonly IImportService _importService;
    private readonly IWorkbenchRepositoryValidator _workbenchRepositoryValidator;
    private readonly IVsCodeLauncher _vsCodeLauncher;
    private readonly ISettingsDialog _settingsDialog;
    private readonly IHelpBrowser _helpBrowser;
    /// <summary>
    /// May be null; every settings access then falls back to StaticAppSettings.Settings, and each
    /// caller still handles a null result by returning early.
    /// </summary>
    private readonly ISettingsService? _settingsService;
    /// <summary>
    /// True while stored settings are copied into properties. Change handlers see it and skip
    /// persisting, snapshotting, logging validation and queuing the permission check, so loading
    /// values never writes them straight back.
    /// </summary>
    private bool _isApplyingSettings;
    /// <summary>
    /// Sources for the in-flight G3, G2 and permission checks. Starting a new check or editing the
    /// related field cancels and disposes the current source through CancelConnectionCheck.
    /// </summary>
    private CancellationTokenSource? _g3ConnectionCheckCts;
    private CancellationTokenSource? _g2ConnectionCheckCts;
    private CancellationTokenSource? _scriptDocumentationExportWarningCts;
    /// <summary>
    /// Incremented for each permission check run; a run whose number no longer matches when it
    /// completes was overtaken by a newer run and drops its result.
    /// </summary>
    private int _scriptDocumentationExportWarningGeneration;
    /// <summary>
    /// User id and normalized connection string of the last permission check that produced an
    /// answer; while the current user and string still match them, a rerun keeps the existing
    /// warning instead of clearing it first.
    /// </summary>
    private Guid? _confirmedScriptDocumentationUserId;
    private string? _confirmedScriptDocumentationConnectionString;
    /// <summary>
    /// Normalized connection string and status of the last G3 check that completed for the text
    /// then shown. ResolveConnectionStatus reuses the status when the field returns to that exact
    /// string, and InvalidateG3UserSelectionForEditedConnectionString keeps the user list for it.
    /// </summary>
    private string? _lastCompletedG3ConnectionString;
    private FieldStatusInfo? _lastCompletedG3ConnectionStatus;
    /// <summary>
    /// Same cache for the G2 connection; ResetConnectionCheckCache clears both when the workbench
    /// location changes.
    /// </summary>
    private string? _lastCompletedG2ConnectionString;
    private FieldStatusInfo? _lastCompletedG2ConnectionStatus;

    /// <summary>
    /// The task of the most recently queued permission check, so callers can await its completion;
    /// it starts as a completed task.
    /// </summary>
    internal Task ScriptDocumentationExportWarningCheck { get; private set; } = Task.CompletedTask;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ExportCommand))]
    private string _selectedCustomerScriptRepository;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ExportCommand))]
    [NotifyCanExecuteChangedFor(nameof(ImportCommand))]
    private G3User? _selectedG3User;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ExportCommand))]
    [NotifyCanExecuteChangedFor(nameof(ImportCommand))]
    private bool _isExportG2DataEnabled;

    /// <summary>
    /// True during export or import. Export, Import and Open in VS Code all test it in their
    /// CanExecute methods, so it raises their CanExecuteChanged, and it refreshes both button
    /// texts.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ExportCommand))]
    [NotifyCanExecuteChangedFor(nameof(ImportCommand))]
    [NotifyCanExecuteChangedFor(nameof(OpenInVsCodeCommand))]
    [NotifyPropertyChangedFor(nameof(ExportButtonText))]
    [NotifyPropertyChangedFor(nameof(ImportButtonText))]
    private bool _isBusy;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ExportButtonText))]
    private bool _isExportBusy;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ImportButtonText))]
    private bool _isImportBusy;

    /// <summary>
    /// Cleared at the start of each export and set only from the result of that export.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(OpenInVsCodeCommand))]
    private bool _isOpenInVsCodeVisible;

    [ObservableProperty]
    private string? _scriptDocumentationExportWarning;
    /// <summary>
    /// Full catalog entries from the last successful load; the combo box list holds only their
    /// names, and selection status and export URLs are looked up here by case-insensitive name.
    /// </summary>
    private IReadOnlyList<CustomerScriptRepositoryEntry> _customerScriptRepositoryEntries = Array.Empty<CustomerScriptRepositoryEntry>();
    /// <summary>
    /// Normalized workbench path whose settings are currently loaded and under which
    /// SyncWorkbenchLocationSnapshot writes. Set by ApplySettingsFromService;
    /// TryRememberWorkbenchRepository treats an empty value as the first-load case.
    /// </summary>
    private string _loadedWorkbenchRepositoryPath = string.Empty;
    /// <summary>
    /// Property-name keys that route values through PersistPath and PersistAppSetting; the switch
    /// in PersistAppSetting needs them to be constants.
    /// </summary>
    private const string WorkbenchRepositoryPathProperty = nameof(WorkbenchRepositoryPath);
    private const string NormeRexExecutablePathProperty = nameof(NormeRexExecutablePath);
    private const string SelectedCustomerScriptRepositoryProperty = nameof(SelectedCustomerScriptRepository);
    private const string ThemePreferenceProperty = nameof(ThemePreference);
    private const string DebuggerAttachTimeoutSecondsProperty = nameof(DebuggerAttachTimeoutSeconds);
    private const string IsExportG2DataEnabledProperty = nameof(IsExportG2DataEnabled);
    private const string IsExportG3DataEnabledProperty = nameof(IsExportG3DataEnabled);
    private const string SkipEmptyG2ScriptsProperty = nameof(SkipEmptyG2Scripts);
    private const string IsExportG2ExcelTemplatesEnabledProperty = nameof(IsExportG2ExcelTemplatesEnabled);

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ExportCommand))]
    [NotifyCanExecuteChangedFor(nameof(ImportCommand))]
    private string _workbenchRepositoryPath = string.Empty;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ExportCommand))]
    [NotifyCanExecuteChangedFor(nameof(ImportCommand))]
    private string _normeRexExecutablePath = string.Empty;

    /// <summary>
    /// Most-recent-first lists for the path combo boxes, filled by the upsert methods and mirrored
    /// into settings by the persist methods.
    /// </summary>
    public ObservableCollection<string> NormeRexExecutableHistory { get; } = new();

    public ObservableCollection<string> WorkbenchRepositoryHistory { get; } = new();

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ExportCommand))]
    [NotifyCanExecuteChangedFor(nameof(ImportCommand))]
    [NotifyCanExecuteChangedFor(nameof(TestG3DatabaseConnectionCommand))]
    [NotifyCanExecuteChangedFor(nameof(SubmitG3DatabaseConnectionCommand))]
    private string _g3DatabaseConnectionString = string.Empty;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ExportCommand))]
    [NotifyCanExecuteChangedFor(nameof(ImportCommand))]
    [NotifyCanExecuteChangedFor(nameof(TestG2DatabaseConnectionCommand))]
    [NotifyCanExecuteChangedFor(nameof(SubmitG2DatabaseConnectionCommand))]
    private string _g2DatabaseConnectionString = string.Empty;

    [ObservableProperty]
    private ObservableCollection<string> _customerScriptRepositories = new();

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ExportCommand))]
    [NotifyCanExecuteChangedFor(nameof(ImportCommand))]
    private string _g3Version = string.Empty;

    /// <summary>
    /// Target SQL Server versions offered in the UI and passed on in ExportRequest; a stored
    /// version not in this list is replaced by Version170 whenever settings or a workbench location
    /// are applied.
    /// </summary>
    public IReadOnlyList<SqlServerTargetOption> SqlServerTargets { get; } = new[]
    {
        new SqlServerTargetOption(SqlServerVersion.Version130, "SQL Server 2016"),
        new SqlServerTargetOption(SqlServerVersion.Version140, "SQL Server 2017"),
        new SqlServerTargetOption(SqlServerVersion.Version150, "SQL Server 2019"),
        new SqlServerTargetOption(SqlServerVersion.Version160, "SQL Server 2022"),
        new SqlServerTargetOption(SqlServerVersion.Version170, "SQL Server 2025")
    };

    [ObservableProperty]
    private SqlServerVersion _targetSqlServerVersion = SqlServerVersion.Version170;

    [ObservableProperty]
    private ObservableCollection<G3User> _g3Users = new();

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ClearExportLogCommand))]
    [NotifyCanExecuteChangedFor(nameof(CopyExportLogToClipboardCommand))]
    private string _exportLog = string.Empty;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ClearImportLogCommand))]
    [NotifyCanExecuteChangedFor(nameof(CopyImportLogToClipboardCommand))]
    private string _importLog = string.Empty;

    /// <summary>
    /// G3 export starts enabled; when disabled, G3 fields are not required for export and their
    /// statuses show None.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ExportCommand))]
    private bool _isExportG3DataEnabled = true;

    [ObservableProperty]
    private bool _skipEmptyG2Scripts = true;

    [ObservableProperty]
    private bool _isExportG2ExcelTemplatesEnabled = true;

    [ObservableProperty]
    private FieldStatusInfo _workbenchRepositoryStatus = FieldStatusInfo.Required;

    [ObservableProperty]
    private FieldStatusInfo _normeRexExecutableStatus = FieldStatusInfo.Required;

    [ObservableProperty]
    private FieldStatusInfo _g3DatabaseConnectionStatus = FieldStatusInfo.Required;

    [ObservableProperty]
    private FieldStatusInfo _g3VersionStatus = FieldStatusInfo.Required;

    [ObservableProperty]
    private FieldStatusInfo _selectedG3UserStatus = FieldStatusInfo.Required;

    /// <summary>
    /// G2 is optional until its export is enabled, so its status starts as None rather than
    /// Required.
    /// </summary>
    [ObservableProperty]
    private FieldStatusInfo _g2DatabaseConnectionStatus = FieldStatusInfo.None;

    /// <summary>
    /// These two statuses feed CanExport through HasValidOptionalCustomerScriptRepositorySelection,
    /// so they raise its CanExecuteChanged.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ExportCommand))]
    private FieldStatusInfo _customerScriptCatalogStatus = FieldStatusInfo.None;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ExportCommand))]
    private FieldStatusInfo _selectedCustomerScriptRepositoryStatus = FieldStatusInfo.None;

    [ObservableProperty]
    private ThemePreference _themePreference = ThemePreference.Auto;

    /// <summary>
    /// Seconds; 300 is also the fallback when a negative value is entered and no settings object
    /// exists.
    /// </summary>
    [ObservableProperty]
    private int _debuggerAttachTimeoutSeconds = 300;

    /// <summary>
    /// Only settingsService may stay null; the dialog and help browser fall back to concrete
    /// services. Stored settings are applied first, then the repository list gets just the
    /// placeholder; real names arrive when LoadCustomerScriptCatalogAsync succeeds.
    /// </summary>
    public MainViewModel(ICustomerScriptRepositoryCatalogService customerScriptRepositoryCatalogService, IFolderPicker folderPicker, IFilePicker filePicker, IClipboardService clipboardService, IDatabaseConnectionService databaseConnectionService, IExportService exportService, IImportService importService, IWorkbenchRepositoryValidator workbenchRepositoryValidator, IVsCodeLauncher vsCodeLauncher, ISettingsService? settingsService = null, ISettingsDialog? settingsDialog = null, IHelpBrowser? helpBrowser = null)
    {
        _customerScriptRepositoryCatalogService = customerScriptRepositoryCatalogService;
        _folderPicker = folderPicker;
        _filePicker = filePicker;
        _clipboardService = clipboardService;
        _databaseConnectionService = databaseConnectionService;
        _exportService = exportService;
        _importService = importService;
        _workbenchRepositoryValidator = workbenchRepositoryValidator;
        _vsCodeLauncher = vsCodeLauncher;
        _settingsDialog = settingsDialog ?? new SettingsDialogService();
        _helpBrowser = helpBrowser ?? new HelpBrowserService();
        _settingsService = settingsService;
        ApplySettingsFromService();
        InitializeCustomerScriptRepositoryList(Array.Empty<string>());
        // When no settings object is available, ApplySettingsFromService returns before assigning
        // the selection, so the field is still null here and gets the placeholder.
        if (IsNoCustomerScriptRepositorySelection(SelectedCustomerScriptRepository))
        {
            SelectedCustomerScriptRepository = NoCustomerScriptRepositoryOption;
        }
    }

    [RelayCommand]
    private void OpenHelp()
    {
        _helpBrowser.Show(ThemePreference);
    }

    [RelayCommand]
    private void OpenSettings()
    {
        // Captured so the theme can be reapplied if the dialog is cancelled; ThemePreference
        // itself does not change on cancel.
        var previousTheme = ThemePreference;
        var result = _settingsDialog.Show(ThemePreference, DebuggerAttachTimeoutSeconds);
        if (!result.Accepted)
        {
            ApplicationTheme.Apply(previousTheme);
            return;
        }

        // Assigning these runs their change handlers, which persist them and, for the theme, apply
        // it.
        ThemePreference = result.ThemePreference;
        DebuggerAttachTimeoutSeconds = result.DebuggerAttachTimeoutSeconds;
    }

    [RelayCommand]
    private void BrowseWorkbenchRepository()
    {
        var selectedPath = _folderPicker.PickFolder(WorkbenchRepositoryPath, "Select workbench repository");
        // A null path means the picker was cancelled; the current path is left as it is.
        if (selectedPath is null)
        {
            return;
        }

        WorkbenchRepositoryPath = selectedPath;
        // Remembering validates the new path, logs its messages, switches to that path's stored
        // location settings and, when valid, records it in the history.
        TryRememberWorkbenchRepository();
    }

    [RelayCommand]
    private void RememberWorkbenchRepository()
    {
        TryRememberWorkbenchRepository();
    }

    [RelayCommand]
    private void BrowseNormeRexExecutable()
    {
        var selectedPath = _filePicker.PickFile(NormeRexExecutablePath, "Select NormeRex executable", NormeRexExecutableFilter);
        if (selectedPath is null)
        {
            return;
        }

        NormeRexExecutablePath = selectedPath;
        // Both callers require the file to exist, so a path to a missing file stays in the field
        // but is not added to the history.
        TryRememberNormeRexExecutable(requireExistingFile: true);
    }

    [RelayCommand]
    private void RememberNormeRexExecutable()
    {
        TryRememberNormeRexExecutable(requireExistingFile: true);
    }

    /// <summary>
    /// Fills the repository list from the catalog service. While it waits the status is Checking,
    /// which keeps CanExport false for any selection other than the placeholder.
    /// </summary>
    public async Task LoadCustomerScriptCatalogAsync(CancellationToken cancellationToken = default)
    {
        CustomerScriptCatalogStatus = FieldStatusInfo.Checking;

        try
        {
            // Resuming on the captured context keeps the property and collection updates below on
            // the caller's thread. Cancellation is caught below and ends the load without logging.
            var result = await _customerScriptRepositoryCatalogService
                .LoadCatalogAsync(cancellationToken)
                .ConfigureAwait(true);

            if (!result.IsSuccess)
            {
                var failureMessage = result.ErrorMessage ?? "Could not load customer script catalog.";
                CustomerScriptCatalogStatus = FieldStatusInfo.Error(failureMessage);
                AppendExportLog(failureMessage);
                // On failure the entries and list are emptied down to the placeholder, so any
                // previous real selection falls back to it and its status is recomputed.
                _customerScriptRepositoryEntries = Array.Empty<CustomerScriptRepositoryEntry>();

                var previousSelection = SelectedCustomerScriptRepository;
                InitializeCustomerScriptRepositoryList(Array.Empty<string>());
                ResolveCustomerScriptRepositorySelectionAfterListUpdate(previousSelection);
                UpdateCustomerScriptRepositoryFieldStatuses();
                return;
            }

            CustomerScriptCatalogStatus = FieldStatusInfo.Success();
            ApplyCustomerScriptCatalog(result.Repositories);
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex)
        {
            // Other exceptions are logged and shown as an error on the catalog field; the
            // repository list keeps its previous contents.
            var message = $"Could not load customer script catalog: {ex.Message}";
            CustomerScriptCatalogStatus = FieldStatusInfo.Error(message);
            AppendExportLog(message);
        }
    }

    /// <summary>
    /// Tests stored connections after start-up or a location switch. A connection is tested only
    /// when its export is enabled, its text is not blank and its status is still None, that is, not
    /// Required, Checking or reused from a completed check.
    /// </summary>
    public async Task TestSavedDatabaseConnectionsAsync()
    {
        if (IsExportG3DataEnabled &&
            !string.IsNullOrWhiteSpace(G3DatabaseConnectionString) &&
            G3DatabaseConnectionStatus.Kind == FieldStatusKind.None &&
            CanTestG3DatabaseConnection())
        {
            await TestG3DatabaseConnectionAsync();
        }

        if (IsExportG2DataEnabled &&
            !string.IsNullOrWhiteSpace(G2DatabaseConnectionString) &&
            G2DatabaseConnectionStatus.Kind == FieldStatusKind.None &&
            CanTestG2DatabaseConnection())
        {
            await TestG2DatabaseConnectionAsync();
        }
    }

    [RelayCommand]
    private async Task PasteG3DatabaseConnectionStringFromClipboardAsync()
    {
        // Nothing happens when the clipboard holds no text; otherwise the trimmed text replaces
        // the field and is tested at once.
        if (!_clipboardService.TryGetText(out var text))
        {
            return;
        }

        G3DatabaseConnectionString = text!.Trim();
        if (CanTestG3DatabaseConnection())
        {
            await TestG3DatabaseConnectionAsync();
        }
    }

    [RelayCommand]
    private async Task PasteG2DatabaseConnectionStringFromClipboardAsync()
    {
        if (!_clipboardService.TryGetText(out var text))
        {
            return;
        }

        G2DatabaseConnectionString = text!.Trim();
        if (CanTestG2DatabaseConnection())
        {
            await TestG2DatabaseConnectionAsync();
        }
    }

    [RelayCommand(CanExecute = nameof(CanTestG3DatabaseConnection))]
    private async Task SubmitG3DatabaseConnectionAsync()
    {
        // Submitting only starts a check when the field has no status yet; a field already
        // Checking or showing a cached result is left alone. TestG3DatabaseConnectionAsync, in
        // contrast, always reruns.
        if (G3DatabaseConnectionStatus.Kind != FieldStatusKind.None)
        {
            return;
        }

        await TestG3DatabaseConnectionAsync();
    }

    [RelayCommand(CanExecute = nameof(CanTestG2DatabaseConnection))]
    private async Task SubmitG2DatabaseConnectionAsync()
    {
        if (G2DatabaseConnectionStatus.Kind != FieldStatusKind.None)
        {
            return;
        }

        await TestG2DatabaseConnectionAsync();
    }

    [RelayCommand(CanExecute = nameof(CanTestG3DatabaseConnection))]
    private async Task TestG3DatabaseConnectionAsync()
    {
        // Any earlier check is cancelled first, so one G3 check at a time owns
        // _g3ConnectionCheckCts; the string is normalized once and that value is both tested and
        // cached.
        CancelConnectionCheck(ref _g3ConnectionCheckCts);
        var checkCts = new CancellationTokenSource();
        _g3ConnectionCheckCts = checkCts;
        var connectionString = ConnectionStringHelper.NormalizePastedText(G3DatabaseConnectionString);
        var cancellationToken = checkCts.Token;

        G3DatabaseConnectionStatus = FieldStatusInfo.Checking;

        try
        {
            var result = await _databaseConnectionService.CheckG3Async(connectionString, cancellationToken);
            // Cancellation comes from a newer check or from editing the field, which cancels
            // through OnG3DatabaseConnectionStringChanged; the newer state owns the status, so
            // this result is dropped.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // A result is also dropped if the field now holds a different normalized string, so a
            // status never describes text that is no longer shown.
            if (ConnectionStringHelper.NormalizePastedText(G3DatabaseConnectionString) != connectionString)
            {
                return;
            }

            AppendExportLog(result.Message);
            var connectionStatus = result.IsValidG3Database
                ? FieldStatusInfo.Success(result.Message)
                : FieldStatusInfo.Error(result.Message);
            // The cache is written with the status so ResolveConnectionStatus can restore this
            // exact result if the text is later edited and changed back.
            _lastCompletedG3ConnectionString = connectionString;
            _lastCompletedG3ConnectionStatus = connectionStatus;
            G3DatabaseConnectionStatus = connectionStatus;

            if (result.IsValidG3Database)
            {
                // Loading users keeps the selected user when its id is still present; the version
                // is only overwritten when the database reported one, so an entered version
                // survives an empty result.
                ReloadG3Users(result.Users);
                if (!string.IsNullOrWhiteSpace(result.Version))
                {
                    G3Version = result.Version!;
                }

                // The permission check depends on the user and connection just confirmed, so it is
                // rerun after a successful check.
                QueueScriptDocumentationExportWarningCheck();
            }
        }
        catch (OperationCanceledException)
        {
            // When the service throws cancellation, the status is recomputed from the cache and
            // field content instead of staying at Checking.
            UpdateG3ExportFieldStatuses();
        }
    }

    [RelayCommand(CanExecute = nameof(CanTestG2DatabaseConnection))]
    private async Task TestG2DatabaseConnectionAsync()
    {
        // Same flow as the G3 check, but a G2 result updates only the log, cache and status; there
        // are no users or version to load.
        CancelConnectionCheck(ref _g2ConnectionCheckCts);
        var checkCts = new CancellationTokenSource();
        _g2ConnectionCheckCts = checkCts;
        var connectionString = ConnectionStringHelper.NormalizePastedText(G2DatabaseConnectionString);
        var cancellationToken = checkCts.Token;

        G2DatabaseConnectionStatus = FieldStatusInfo.Checking;

        try
        {
            var result = await _databaseConnectionService.CheckG2Async(connectionString, cancellationToken);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (ConnectionStringHelper.NormalizePastedText(G2DatabaseConnectionString) != connectionString)
            {
                return;
            }

            AppendExportLog(result.Message);
            var connectionStatus = result.IsValidG2Database
                ? FieldStatusInfo.Success(result.Message)
                : FieldStatusInfo.Error(result.Message);
            _lastCompletedG2ConnectionString = connectionString;
            _lastCompletedG2ConnectionStatus = connectionStatus;
            G2DatabaseConnectionStatus = connectionStatus;
        }
        catch (OperationCanceledException)
        {
            // Recomputes the G2 status from the cache and field so it does not stay at Checking.
            UpdateG2DatabaseConnectionStatus();
        }
    }

    [RelayCommand(CanExecute = nameof(CanExport))]
    private async Task ExportAsync()
    {
        // Guards against a second start while a run is active, in addition to CanExport testing
        // IsBusy.
        if (IsBusy)
        {
            return;
        }

        IsBusy = true;
        IsExportBusy = true;
        // Hidden for the duration of the run; it becomes visible only if this run reports success,
        // and stays hidden if the service throws.
        IsOpenInVsCodeVisible = false;
        try
        {
            // Yields once so the busy state and button text can be rendered before the request is
            // built and the service starts.
            await Task.Yield();
            // Leaves all three values null when the placeholder is selected or the name is not in
            // the loaded catalog.
            TryResolveSelectedCustomerScriptRepository(out var customerRepositoryName, out var customerRepositoryZensaniaUrl, out var customerRepositoryOriginalUrl);
            // A blank G2 string is passed as null, and the selected user only when G3 export is
            // enabled; the other values are sent as they stand in the fields.
            var request = new ExportRequest(
                WorkbenchRepositoryPath,
                G3DatabaseConnectionString,
                string.IsNullOrWhiteSpace(G2DatabaseConnectionString) ? null : G2DatabaseConnectionString,
                G3Version,
                IsExportG3DataEnabled ? SelectedG3User : null,
                IsExportG2DataEnabled,
                SkipEmptyG2Scripts,
                IsExportG2ExcelTemplatesEnabled,
                IsExportG3DataEnabled,
                NormeRexExecutablePath,
                DebuggerAttachTimeoutSeconds,
                customerRepositoryName,
                customerRepositoryZensaniaUrl,
                customerRepositoryOriginalUrl,
                TargetSqlServerVersion);
            // Progress messages from the service are appended to the export log with a timestamp.
            var progress = new SynchronizedProgress<string>(AppendExportLog);
            var result = await _exportService.RunWorkspacePreparationAsync(request, progress);
            IsOpenInVsCodeVisible = result.Success;
        }
        finally
        {
            // Busy flags are cleared even when the service throws, so the commands become
            // available again.
            IsExportBusy = false;
            IsBusy = false;
        }
    }

    [RelayCommand(CanExecute = nameof(CanImport))]
    private async Task ImportAsync()
    {
        if (IsBusy)
        {
            return;
        }

        // Import sets IsImportBusy besides IsBusy, so only the import button text changes.
        IsBusy = true;
        IsImportBusy = true;
        try
        {
            await Task.Yield();
            // CanImport requires a selected user, which is why the null-forgiving operator is used
            // here.
            var request = new ImportRequest(
                WorkbenchRepositoryPath,
                G3DatabaseConnectionString,
                SelectedG3User!,
                NormeRexExecutablePath);
            var progress = new SynchronizedProgress<string>(AppendImportLog);
            await _importService.RunImportAsync(request, progress);
        }
        finally
        {
            IsImportBusy = false;
            IsBusy = false;
        }
    }

    [RelayCommand(CanExecute = nameof(CanOpenInVsCode))]
    private void OpenInVsCode()
    {
        // The export target is the workbench folder itself; its existence is checked here again
        // because it is read at click time, not at export time.
        var exportDirectory = WorkbenchRepositoryPath;
        if (string.IsNullOrWhiteSpace(exportDirectory) || !Directory.Exists(exportDirectory))
        {
            AppendExportLog($"Cannot open VS Code: export folder was not found at '{exportDirectory}'.");
            return;
        }

        // Failure to find or start the VS Code executable is only logged; nothing is thrown from
        // the command.
        if (!_vsCodeLauncher.TryFindExecutable(out var codeExecutable))
        {
            AppendExportLog("Visual Studio Code was not found. Install VS Code, or add Code.exe to PATH. A VS Code path setting is not required.");
            return;
        }

        try
        {
            _vsCodeLauncher.OpenFolder(exportDirectory, codeExecutable);
            AppendExportLog($"Opened '{exportDirectory}' in Visual Studio Code.");
        }
        catch (Exception ex)
        {
            AppendExportLog($"Could not start Visual Studio Code: {ex.Message}");
        }
    }

    [RelayCommand(CanExecute = nameof(CanClearExportLog))]
    private void ClearExportLog()
    {
        ExportLog = string.Empty;
    }

    [RelayCommand(CanExecute = nameof(CanCopyExportLogToClipboard))]
    private void CopyExportLogToClipboard()
    {
        _clipboardService.SetText(ExportLog);
    }

    [RelayCommand(CanExecute = nameof(CanClearImportLog))]
    private void ClearImportLog()
    {
        ImportLog = string.Empty;
    }

    [RelayCommand(CanExecute = nameof(CanCopyImportLogToClipboard))]
    private void CopyImportLogToClipboard()
    {
        _clipboardService.SetText(ImportLog);
    }

    /// <summary>
    /// Can-execute rules: log commands need a non-empty log, test and submit commands a non-blank
    /// connection string, and export, import and VS Code opening need no active run.
    /// </summary>
    private bool CanClearExportLog() => !string.IsNullOrEmpty(ExportLog);
    private bool CanCopyExportLogToClipboard() => !string.IsNullOrEmpty(ExportLog);
    private bool CanClearImportLog() => !string.IsNullOrEmpty(ImportLog);
    private bool CanCopyImportLogToClipboard() => !string.IsNullOrEmpty(ImportLog);
    private bool CanTestG3DatabaseConnection() => !string.IsNullOrWhiteSpace(G3DatabaseConnectionString);
    private bool CanTestG2DatabaseConnection() => !string.IsNullOrWhiteSpace(G2DatabaseConnectionString);
    private bool CanOpenInVsCode() => IsOpenInVsCodeVisible && !IsBusy;
    private bool CanExport() => HasRequiredExportFields() && !IsBusy;
    private bool CanImport() => HasRequiredImportFields() && !IsBusy;

    /// <summary>
    /// Computed labels; they change through the notifications raised by IsBusy, IsExportBusy and
    /// IsImportBusy.
    /// </summary>
    public string ExportButtonText => IsExportBusy ? "Exporting…" : "Export to workbench";

    public string ImportButtonText => IsImportBusy ? "Importing…" : "Import from workbench";

    /// <summary>
    /// Raised by OnScriptDocumentationExportWarningChanged whenever the warning text changes.
    /// </summary>
    public bool HasScriptDocumentationExportWarning =>
        !string.IsNullOrWhiteSpace(ScriptDocumentationExportWarning);

    /// <summary>
    /// Import always needs the G3 side regardless of the export checkboxes; only presence is
    /// checked, not the fields' statuses.
    /// </summary>
    private bool HasRequiredImportFields() =>
        !string.IsNullOrWhiteSpace(WorkbenchRepositoryPath) &&
        !string.IsNullOrWhiteSpace(NormeRexExecutablePath) &&
        !string.IsNullOrWhiteSpace(G3DatabaseConnectionString) &&
        SelectedG3User is not null;

    /// <summary>
    /// Export needs at least one of G2 or G3 enabled, a workbench path, all G3 fields when G3 is
    /// enabled, a G2 string when G2 is enabled, and an acceptable repository choice. For example,
    /// G2 only, with a G2 string and the placeholder selected, passes without any G3 values.
    /// </summary>
    private bool HasRequiredExportFields()
    {
        if (!IsExportG2DataEnabled && !IsExportG3DataEnabled)
        {
            return false;
        }

        if (string.IsNullOrWhiteSpace(WorkbenchRepositoryPath))
        {
            return false;
        }

        if (IsExportG3DataEnabled && !HasRequiredG3ExportFields())
        {
            return false;
        }

        if (IsExportG2DataEnabled && string.IsNullOrWhiteSpace(G2DatabaseConnectionString))
        {
            return false;
        }

        return HasValidOptionalCustomerScriptRepositorySelection();
    }

    private bool HasRequiredG3ExportFields() =>
        !string.IsNullOrWhiteSpace(NormeRexExecutablePath) &&
        !string.IsNullOrWhiteSpace(G3DatabaseConnectionString) &&
        !string.IsNullOrWhiteSpace(G3Version) &&
        SelectedG3User is not null;

    /// <summary>
    /// The placeholder always passes. A real name passes only after the catalog loaded successfully
    /// and the name was found in it; while the catalog is loading or after it failed, export stays
    /// blocked.
    /// </summary>
    private bool HasValidOptionalCustomerScriptRepositorySelection()
    {
        if (IsNoCustomerScriptRepositorySelection(SelectedCustomerScriptRepository))
        {
            return true;
        }

        if (CustomerScriptCatalogStatus.Kind == FieldStatusKind.Checking)
        {
            return false;
        }

        if (CustomerScriptCatalogStatus.Kind != FieldStatusKind.Success)
        {
            return false;
        }

        return SelectedCustomerScriptRepositoryStatus.Kind == FieldStatusKind.Success;
    }

    private void AppendExportLog(string message)
    {
        // Each line gets a local HH:mm:ss time prefix; lines are joined with Environment.NewLine,
        // and the first line has none in front.
        var line = $"[{DateTime.Now:HH:mm:ss}] {message}";
        ExportLog = string.IsNullOrEmpty(ExportLog) ? line : ExportLog + Environment.NewLine + line;
    }

    private void AppendImportLog(string message)
    {
        var line = $"[{DateTime.Now:HH:mm:ss}] {message}";
        ImportLog = string.IsNullOrEmpty(ImportLog) ? line : ImportLog + Environment.NewLine + line;
    }

    /// <summary>
    /// Called when a workbench path is confirmed. It trims the path, validates and logs it,
    /// switches location settings if the normalized path differs from the loaded one, and adds
    /// valid paths to the history. Skipped entirely while settings are applied.
    /// </summary>
    private void TryRememberWorkbenchRepository()
    {
        if (_isApplyingSettings)
        {
            return;
        }

        var normalizedWorkbenchRepositoryPath = WorkbenchRepositoryPath.Trim();
        if (!string.Equals(normalizedWorkbenchRepositoryPath, WorkbenchRepositoryPath, StringComparison.Ordinal))
        {
            // Writing the trimmed value back runs OnWorkbenchRepositoryPathChanged again, which
            // persists the trimmed path.
            WorkbenchRepositoryPath = normalizedWorkbenchRepositoryPath;
        }

        if (string.IsNullOrWhiteSpace(normalizedWorkbenchRepositoryPath))
        {
            return;
        }

        var validation = _workbenchRepositoryValidator.Validate(normalizedWorkbenchRepositoryPath);
        UpdateWorkbenchRepositoryStatus(normalizedWorkbenchRepositoryPath);
        foreach (var message in validation.Messages)
        {
            AppendExportLog(validation.IsValid
                ? message
                : $"Workbench validation warning: {message}");
        }

        // Location settings are keyed by WorkbenchLocationPath.Normalize and compared with
        // WorkbenchLocationPath.Equals, so two spellings it treats as equal share one snapshot.
        var normalizedLocationPath = WorkbenchLocationPath.Normalize(normalizedWorkbenchRepositoryPath);
        if (!WorkbenchLocationPath.Equals(normalizedLocationPath, _loadedWorkbenchRepositoryPath))
        {
            var previousLocationPath = _loadedWorkbenchRepositoryPath;
            if (!string.IsNullOrEmpty(previousLocationPath))
            {
                // The outgoing location is captured before _loadedWorkbenchRepositoryPath changes;
                // after the assignment below, a snapshot would be written under the new path's key
                // instead.
                SyncWorkbenchLocationSnapshot();
            }

            _loadedWorkbenchRepositoryPath = normalizedLocationPath;

            if (!string.IsNullOrEmpty(previousLocationPath))
            {
                // Switching from a loaded path applies the new path's stored settings or defaults,
                // forgets cached connection results of the old location, recomputes statuses and
                // tests the new location's saved connections without awaiting them.
                ApplyWorkbenchLocationForPath(normalizedLocationPath);
                ResetConnectionCheckCache();
                UpdateG3ExportFieldStatuses();
                UpdateG2DatabaseConnectionStatus();
                _ = TestSavedDatabaseConnectionsAsync();
            }
            else
            {
                // When no path was loaded before, an existing entry for the new path is applied;
                // otherwise the settings already in place become its first snapshot under the new
                // key.
                var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
                if (settings is not null)
                {
                    settings.WorkbenchLocations ??= new Dictionary<string, WorkbenchLocationSettings>(StringComparer.OrdinalIgnoreCase);
                    if (settings.WorkbenchLocations.ContainsKey(normalizedLocationPath))
                    {
                        ApplyWorkbenchLocationForPath(normalizedLocationPath);
                    }
                    else
                    {
                        SyncWorkbenchLocationSnapshot();
                    }
                }
            }
        }

        // Only a valid path enters the history; an invalid one still switches the location
        // settings above.
        if (validation.IsValid)
        {
            UpsertWorkbenchRepositoryHistory(normalizedWorkbenchRepositoryPath);
            PersistWorkbenchRepositoryHistory();
        }
    }

    /// <summary>
    /// Applies the stored location for the path, or the defaults when the dictionary has no entry
    /// for it, creating the dictionary with a case-insensitive comparer if settings lack one.
    /// </summary>
    private void ApplyWorkbenchLocationForPath(string normalizedPath)
    {
        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        if (settings is null)
        {
            return;
        }

        settings.WorkbenchLocations ??= new Dictionary<string, WorkbenchLocationSettings>(StringComparer.OrdinalIgnoreCase);

        if (settings.WorkbenchLocations.TryGetValue(normalizedPath, out var location))
        {
            ApplyWorkbenchLocationSettings(location);
        }
        else
        {
            ApplyDefaultWorkbenchLocationSettings();
        }
    }

    private void ApplyWorkbenchLocationSettings(WorkbenchLocationSettings location)
    {
        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        // While the flag is set, the Persist methods called from the property handlers return
        // early, so the shared settings change only through the mapper call. The permission check
        // is queued after the flag is cleared because queuing is skipped while it is set.
        _isApplyingSettings = true;
        try
        {
            WorkbenchLocationSettingsMapper.ApplyTo(settings, location);

            G2DatabaseConnectionString = location.G2DatabaseConnectionString;
            G3DatabaseConnectionString = location.G3DatabaseConnectionString;
            G3Version = location.G3Version;
            var targetVersion = location.TargetSqlServerVersion;
            // A stored version missing from SqlServerTargets falls back to Version170; the
            // location entry itself keeps its stored value.
            if (!SqlServerTargets.Any(option => option.Version == targetVersion))
            {
                targetVersion = SqlServerVersion.Version170;
            }

            TargetSqlServerVersion = targetVersion;
            IsExportG2DataEnabled = location.IsExportG2DataEnabled;
            IsExportG3DataEnabled = location.IsExportG3DataEnabled;
            SkipEmptyG2Scripts = location.SkipEmptyG2Scripts;
            IsExportG2ExcelTemplatesEnabled = location.IsExportG2ExcelTemplatesEnabled;

            // A stored user is restored as a one-item list so it can be selected before any
            // connection check loads the full user list; an empty id or blank login means no
            // stored user.
            if (!string.IsNullOrWhiteSpace(location.G3LastSelectedUserLoginName) &&
                location.G3LastSelectedUserId != Guid.Empty)
            {
                var user = new G3User(location.G3LastSelectedUserId, location.G3LastSelectedUserLoginName);
                G3Users = new ObservableCollection<G3User> { user };
                SelectedG3User = user;
            }
            else
            {
                G3Users.Clear();
                SelectedG3User = null;
            }

            // The stored repository name is kept only if the current list contains it; otherwise
            // the placeholder is selected.
            var repositorySelection = string.IsNullOrWhiteSpace(location.SelectedCustomerScriptRepository)
                ? NoCustomerScriptRepositoryOption
                : location.SelectedCustomerScriptRepository;
            ResolveCustomerScriptRepositorySelectionAfterListUpdate(repositorySelection);
        }
        finally
        {
            _isApplyingSettings = false;
        }

        QueueScriptDocumentationExportWarningCheck();
    }

    /// <summary>
    /// Resets the location-specific fields to blanks and the mapper's default flags and version,
    /// and hands those defaults to the mapper together with the settings object when one exists.
    /// </summary>
    private void ApplyDefaultWorkbenchLocationSettings()
    {
        var defaults = WorkbenchLocationSettingsMapper.CreateDefaults();
        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        _isApplyingSettings = true;
        try
        {
            if (settings is not null)
            {
                WorkbenchLocationSettingsMapper.ApplyTo(settings, defaults);
            }

            G2DatabaseConnectionString = string.Empty;
            G3DatabaseConnectionString = string.Empty;
            G3Version = string.Empty;
            TargetSqlServerVersion = defaults.TargetSqlServerVersion;
            IsExportG2DataEnabled = defaults.IsExportG2DataEnabled;
            IsExportG3DataEnabled = defaults.IsExportG3DataEnabled;
            SkipEmptyG2Scripts = defaults.SkipEmptyG2Scripts;
            IsExportG2ExcelTemplatesEnabled = defaults.IsExportG2ExcelTemplatesEnabled;
            G3Users.Clear();
            SelectedG3User = null;
            ResolveCustomerScriptRepositorySelectionAfterListUpdate(NoCustomerScriptRepositoryOption);
        }
        finally
        {
            _isApplyingSettings = false;
        }

        QueueScriptDocumentationExportWarningCheck();
    }

    /// <summary>
    /// Cancels running connection checks and forgets their cached results, so statuses for the new
    /// location cannot reuse results from the old one.
    /// </summary>
    private void ResetConnectionCheckCache()
    {
        CancelConnectionCheck(ref _g3ConnectionCheckCts);
        CancelConnectionCheck(ref _g2ConnectionCheckCts);
        _lastCompletedG3ConnectionString = null;
        _lastCompletedG3ConnectionStatus = null;
        _lastCompletedG2ConnectionString = null;
        _lastCompletedG2ConnectionStatus = null;
    }

    /// <summary>
    /// Stores the current location-specific settings under the loaded path, replacing any earlier
    /// snapshot. Does nothing while settings are being applied or before any path is loaded.
    /// </summary>
    private void SyncWorkbenchLocationSnapshot()
    {
        if (_isApplyingSettings || string.IsNullOrEmpty(_loadedWorkbenchRepositoryPath))
        {
            return;
        }

        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        if (settings is null)
        {
            return;
        }

        settings.WorkbenchLocations ??= new Dictionary<string, WorkbenchLocationSettings>(StringComparer.OrdinalIgnoreCase);
        settings.WorkbenchLocations[_loadedWorkbenchRepositoryPath] =
            WorkbenchLocationSettingsMapper.CaptureFrom(settings);
    }

    /// <summary>
    /// Rebuilds the history from settings in stored order, drops blank paths and paths that fail
    /// validation, moves the current path to the front and writes the cleaned list back. The
    /// persist call is not guarded by _isApplyingSettings, so this write also happens during
    /// start-up.
    /// </summary>
    private void RestoreWorkbenchRepositoryHistory(Settings.Settings settings)
    {
        WorkbenchRepositoryHistory.Clear();
        foreach (var pastPath in settings.WorkbenchRepositoryHistory ?? new List<string>())
        {
            UpsertWorkbenchRepositoryHistory(pastPath, insertAtFront: false);
        }

        if (!string.IsNullOrWhiteSpace(settings.WorkbenchRepositoryPath))
        {
            UpsertWorkbenchRepositoryHistory(settings.WorkbenchRepositoryPath);
        }

        PersistWorkbenchRepositoryHistory();
    }

    /// <summary>
    /// Adds or promotes a path. With insertAtFront the path goes first and the list is cut to the
    /// limit; without it, as during restore, the path is appended and new paths are ignored once
    /// the limit is reached. Paths that fail validation are never added.
    /// </summary>
    private void UpsertWorkbenchRepositoryHistory(string path, bool insertAtFront = true)
    {
        var normalizedPath = WorkbenchLocationPath.Normalize(path);
        if (string.IsNullOrWhiteSpace(normalizedPath))
        {
            return;
        }

        var validation = _workbenchRepositoryValidator.Validate(normalizedPath);
        if (!validation.IsValid)
        {
            return;
        }

        var existingIndex = -1;
        for (var i = 0; i < WorkbenchRepositoryHistory.Count; i++)
        {
            if (WorkbenchLocationPath.Equals(WorkbenchRepositoryHistory[i], normalizedPath))
            {
                existingIndex = i;
                break;
            }
        }

        // Already first with identical text: nothing to do.
        if (existingIndex == 0 && insertAtFront && WorkbenchLocationPath.Equals(WorkbenchRepositoryHistory[0], normalizedPath))
        {
            return;
        }

        // An entry that only moves up is moved, not removed and inserted: removing the entry a combo
        // box has selected clears the box's text.
        if (existingIndex > 0 && insertAtFront && string.Equals(WorkbenchRepositoryHistory[existingIndex], normalizedPath, StringComparison.Ordinal))
        {
            WorkbenchRepositoryHistory.Move(existingIndex, 0);
            return;
        }

        // Restore order keeps the oldest entries: with 10 entries already present, an eleventh
        // stored path is skipped instead of pushing one out.
        if (existingIndex < 0 && !insertAtFront && WorkbenchRepositoryHistory.Count >= WorkbenchRepositoryHistoryLimit)
        {
            return;
        }

        // A path matched by WorkbenchLocationPath.Equals but spelled differently is removed and
        // reinserted, so the new spelling wins; for example [A, B, C] with B given in another
        // spelling B' becomes [B', A, C].
        if (existingIndex >= 0)
        {
            WorkbenchRepositoryHistory.RemoveAt(existingIndex);
        }

        if (insertAtFront)
        {
            WorkbenchRepositoryHistory.Insert(0, normalizedPath);
        }
        else
        {
            WorkbenchRepositoryHistory.Add(normalizedPath);
        }

        // Inserting at the front of a full list leaves 11 entries; the last one is removed.
        while (WorkbenchRepositoryHistory.Count > WorkbenchRepositoryHistoryLimit)
        {
            WorkbenchRepositoryHistory.RemoveAt(WorkbenchRepositoryHistory.Count - 1);
        }
    }

    /// <summary>
    /// The settings list is replaced only when the content differs under ordinal comparison, so an
    /// unchanged history leaves the stored list object as it is.
    /// </summary>
    private void PersistWorkbenchRepositoryHistory()
    {
        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        if (settings is null)
        {
            return;
        }

        var newHistory = WorkbenchRepositoryHistory.ToList();
        var existing = settings.WorkbenchRepositoryHistory ?? new List<string>();
        if (existing.Count == newHistory.Count &&
            existing.SequenceEqual(newHistory, StringComparer.Ordinal))
        {
            return;
        }

        settings.WorkbenchRepositoryHistory = newHistory;
    }

    /// <summary>
    /// Sets Required for a blank path, otherwise Success or Error from the validator, with all
    /// validation messages joined into the tool tip.
    /// </summary>
    private void UpdateWorkbenchRepositoryStatus(string workbenchRepositoryPath)
    {
        if (string.IsNullOrWhiteSpace(workbenchRepositoryPath))
        {
            WorkbenchRepositoryStatus = FieldStatusInfo.Required;
            return;
        }

        var validation = _workbenchRepositoryValidator.Validate(workbenchRepositoryPath);
        var toolTip = string.Join(Environment.NewLine, validation.Messages);
        WorkbenchRepositoryStatus = validation.IsValid
            ? FieldStatusInfo.Success(toolTip)
            : FieldStatusInfo.Error(toolTip);
    }

    /// <summary>
    /// Logs validation messages without changing any status; used on start-up and on each path
    /// change outside settings application.
    /// </summary>
    private void ValidateWorkbenchPathNonBlocking(string workbenchRepositoryPath)
    {
        if (_isApplyingSettings || string.IsNullOrWhiteSpace(workbenchRepositoryPath))
        {
            return;
        }

        var validation = _workbenchRepositoryValidator.Validate(workbenchRepositoryPath);
        foreach (var message in validation.Messages)
        {
            AppendExportLog(validation.IsValid
                ? message
                : $"Workbench validation warning: {message}");
        }
    }
    /// <summary>
    /// Same trimming and history handling as the workbench path, but without validation or location
    /// switching; a missing file is kept out of the history only when requireExistingFile is true.
    /// </summary>
    private void TryRememberNormeRexExecutable(bool requireExistingFile)
    {
        if (_isApplyingSettings)
        {
            return;
        }

        var normalizedNormeRexExecutablePath = NormeRexExecutablePath.Trim();
        if (!string.Equals(normalizedNormeRexExecutablePath, NormeRexExecutablePath, StringComparison.Ordinal))
        {
            NormeRexExecutablePath = normalizedNormeRexExecutablePath;
        }

        if (string.IsNullOrWhiteSpace(normalizedNormeRexExecutablePath))
        {
            return;
        }

        if (requireExistingFile && !File.Exists(normalizedNormeRexExecutablePath))
        {
            return;
        }

        UpsertNormeRexExecutableHistory(normalizedNormeRexExecutablePath);
        PersistNormeRexExecutableHistory();
    }

    /// <summary>
    /// Restores the executable history like the workbench history, but stored paths are only
    /// trimmed, not checked on disk, so paths to missing files stay listed.
    /// </summary>
    private void RestoreNormeRexExecutableHistory(Settings.Settings settings)
    {
        NormeRexExecutableHistory.Clear();
        foreach (var pastPath in settings.NormeRexExecutableHistory ?? new List<string>())
        {
            UpsertNormeRexExecutableHistory(pastPath, insertAtFront: false);
        }

        if (!string.IsNullOrWhiteSpace(settings.NormeRexExecutablePath))
        {
            UpsertNormeRexExecutableHistory(settings.NormeRexExecutablePath);
        }

        PersistNormeRexExecutableHistory();
    }

    /// <summary>
    /// Executable paths match case-insensitively. Example: history [A, B, C] and an upsert of B
    /// moves it with Move(1, 0) to [B, A, C]; an upsert of b removes B and inserts b, giving [b, A,
    /// C].
    /// </summary>
    private void UpsertNormeRexExecutableHistory(string path, bool insertAtFront = true)
    {
        var normalizedPath = path.Trim();
        if (string.IsNullOrWhiteSpace(normalizedPath))
        {
            return;
        }

        var existingIndex = -1;
        for (var i = 0; i < NormeRexExecutableHistory.Count; i++)
        {
            if (string.Equals(NormeRexExecutableHistory[i], normalizedPath, StringComparison.OrdinalIgnoreCase))
            {
                existingIndex = i;
                break;
            }
        }

        // When the first entry is already identical, the collection is left untouched.
        if (existingIndex == 0 && insertAtFront && string.Equals(NormeRexExecutableHistory[0], normalizedPath, StringComparison.Ordinal))
        {
            return;
        }

        // An entry that only moves up is moved, not removed and inserted: removing the entry a combo
        // box has selected clears the box's text.
        if (existingIndex > 0 && insertAtFront && string.Equals(NormeRexExecutableHistory[existingIndex], normalizedPath, StringComparison.Ordinal))
        {
            NormeRexExecutableHistory.Move(existingIndex, 0);
            return;
        }

        if (existingIndex < 0 && !insertAtFront && NormeRexExecutableHistory.Count >= NormeRexExecutableHistoryLimit)
        {
            return;
        }

        if (existingIndex >= 0)
        {
            NormeRexExecutableHistory.RemoveAt(existingIndex);
        }

        if (insertAtFront)
        {
            NormeRexExecutableHistory.Insert(0, normalizedPath);
        }
        else
        {
            NormeRexExecutableHistory.Add(normalizedPath);
        }

        while (NormeRexExecutableHistory.Count > NormeRexExecutableHistoryLimit)
        {
            NormeRexExecutableHistory.RemoveAt(NormeRexExecutableHistory.Count - 1);
        }
    }

    /// <summary>
    /// Same ordinal comparison as the workbench history before the settings list is replaced.
    /// </summary>
    private void PersistNormeRexExecutableHistory()
    {
        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        if (settings is null)
        {
            return;
        }

        var newHistory = NormeRexExecutableHistory.ToList();
        var existing = settings.NormeRexExecutableHistory ?? new List<string>();
        if (existing.Count == newHistory.Count &&
            existing.SequenceEqual(newHistory, StringComparer.Ordinal))
        {
            return;
        }

        settings.NormeRexExecutableHistory = newHistory;
    }

    /// <summary>
    /// Only checks that a file exists at the path; its type is not inspected.
    /// </summary>
    private void UpdateNormeRexExecutableStatus(string path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            NormeRexExecutableStatus = FieldStatusInfo.Required;
            return;
        }

        NormeRexExecutableStatus = File.Exists(path)
            ? FieldStatusInfo.Success()
            : FieldStatusInfo.Error($"File does not exist: {path}");
    }

    /// <summary>
    /// Decision order: the placeholder gives None; a loading catalog gives None; a failed or
    /// not-yet-loaded catalog gives an Error with the catalog's tool tip; otherwise Success if the
    /// name is in the catalog, compared case-insensitively, else Error.
    /// </summary>
    private void UpdateCustomerScriptRepositoryFieldStatuses()
    {
        if (IsNoCustomerScriptRepositorySelection(SelectedCustomerScriptRepository))
        {
            SelectedCustomerScriptRepositoryStatus = FieldStatusInfo.None;
            return;
        }

        if (CustomerScriptCatalogStatus.Kind == FieldStatusKind.Checking)
        {
            SelectedCustomerScriptRepositoryStatus = FieldStatusInfo.None;
            return;
        }

        if (CustomerScriptCatalogStatus.Kind != FieldStatusKind.Success)
        {
            SelectedCustomerScriptRepositoryStatus = FieldStatusInfo.Error(
                CustomerScriptCatalogStatus.ToolTip ?? "Customer script catalog is not available.");
            return;
        }

        var selectedName = SelectedCustomerScriptRepository;
        var match = _customerScriptRepositoryEntries.FirstOrDefault(e =>
            string.Equals(e.Name, selectedName, StringComparison.OrdinalIgnoreCase));

        SelectedCustomerScriptRepositoryStatus = match is null
            ? FieldStatusInfo.Error("Selected repository is not listed in the catalog.")
            : FieldStatusInfo.Success();
    }

    /// <summary>
    /// G2 is required only while G2 export is enabled; otherwise its status is None regardless of
    /// the text.
    /// </summary>
    private void UpdateG2DatabaseConnectionStatus()
    {
        G2DatabaseConnectionStatus = ResolveConnectionStatus(
            G2DatabaseConnectionString,
            IsExportG2DataEnabled,
            _lastCompletedG2ConnectionString,
            _lastCompletedG2ConnectionStatus);
    }

    /// <summary>
    /// Skipped while settings are applied; ApplySettingsFromService and the location apply methods
    /// queue one check after clearing the flag.
    /// </summary>
    private void QueueScriptDocumentationExportWarningCheck()
    {
        if (_isApplyingSettings)
        {
            return;
        }

        ScriptDocumentationExportWarningCheck = RefreshScriptDocumentationExportWarningAsync();
    }

    private async Task RefreshScriptDocumentationExportWarningAsync()
    {
        // The code before the first await runs synchronously in the caller, so the new generation
        // and the cancellation of the previous run take effect immediately.
        var generation = Interlocked.Increment(ref _scriptDocumentationExportWarningGeneration);
        CancelConnectionCheck(ref _scriptDocumentationExportWarningCts);

        var selectedUser = SelectedG3User;
        var connectionString = ConnectionStringHelper.NormalizePastedText(G3DatabaseConnectionString);

        // The warning is cleared early unless the last confirmed answer was for this same user and
        // connection string; a recheck of an unchanged target therefore keeps the current warning
        // visible until the new answer arrives.
        if (_confirmedScriptDocumentationUserId is not { } confirmedUserId ||
            selectedUser is null ||
            confirmedUserId != selectedUser.UserId ||
            !string.Equals(_confirmedScriptDocumentationConnectionString, connectionString, StringComparison.Ordinal))
        {
            ScriptDocumentationExportWarning = null;
        }

        // With G3 export off, no user or no connection string there is nothing to check, so the
        // confirmed target and the warning are both cleared.
        if (!IsExportG3DataEnabled ||
            selectedUser is null ||
            string.IsNullOrWhiteSpace(connectionString))
        {
            ClearConfirmedScriptDocumentationTarget();
            ScriptDocumentationExportWarning = null;
            return;
        }

        var userId = selectedUser.UserId;
        // A newer run cancels and disposes this source through CancelConnectionCheck; the
        // OperationCanceledException or ObjectDisposedException that can then surface from the
        // await is caught and ignored.
        var cts = new CancellationTokenSource();
        _scriptDocumentationExportWarningCts = cts;

        try
        {
            var canExport = await _databaseConnectionService.UserCanExportScriptDocumentationAsync(
                connectionString,
                userId,
                cts.Token);

            // Each condition below means the inputs changed during the await, so this answer no
            // longer applies and the state is left to the newer run.
            if (generation != _scriptDocumentationExportWarningGeneration)
            {
                return;
            }

            var currentUser = SelectedG3User;
            if (currentUser is null ||
                currentUser.UserId != userId ||
                !IsExportG3DataEnabled)
            {
                return;
            }

            if (!string.Equals(
                    ConnectionStringHelper.NormalizePastedText(G3DatabaseConnectionString),
                    connectionString,
                    StringComparison.Ordinal))
            {
                return;
            }

            // A null answer leaves the current warning and confirmed target unchanged.
            if (canExport is null)
            {
                return;
            }

            // Records the target the answer applies to; a false answer shows the denied message
            // and a true answer clears it.
            _confirmedScriptDocumentationUserId = userId;
            _confirmedScriptDocumentationConnectionString = connectionString;
            ScriptDocumentationExportWarning = canExport.Value
                ? null
                : ScriptDocumentationExportDeniedMessage;
        }
        catch (OperationCanceledException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
    }

    private void ClearConfirmedScriptDocumentationTarget()
    {
        _confirmedScriptDocumentationUserId = null;
        _confirmedScriptDocumentationConnectionString = null;
    }

    /// <summary>
    /// With G3 export off all three G3 statuses are None; otherwise the connection status follows
    /// ResolveConnectionStatus, and version and user statuses come from
    /// FieldStatusInfo.FromRequired with whether a value is present.
    /// </summary>
    private void UpdateG3ExportFieldStatuses()
    {
        if (!IsExportG3DataEnabled)
        {
            G3DatabaseConnectionStatus = FieldStatusInfo.None;
            G3VersionStatus = FieldStatusInfo.None;
            SelectedG3UserStatus = FieldStatusInfo.None;
            return;
        }

        G3DatabaseConnectionStatus = ResolveConnectionStatus(
            G3DatabaseConnectionString,
            isRequired: true,
            _lastCompletedG3ConnectionString,
            _lastCompletedG3ConnectionStatus);
        UpdateG3VersionStatus();
        UpdateSelectedG3UserStatus();
    }

    private void UpdateG3VersionStatus()
    {
        G3VersionStatus = IsExportG3DataEnabled
            ? FieldStatusInfo.FromRequired(!string.IsNullOrWhiteSpace(G3Version))
            : FieldStatusInfo.None;
    }

    private void UpdateSelectedG3UserStatus()
    {
        SelectedG3UserStatus = IsExportG3DataEnabled
            ? FieldStatusInfo.FromRequired(SelectedG3User is not null)
            : FieldStatusInfo.None;
    }

    /// <summary>
    /// Editing the connection string away from the last checked one drops the user list and
    /// selection, since they were loaded from that connection; returning to the exact normalized
    /// string keeps them.
    /// </summary>
    private void InvalidateG3UserSelectionForEditedConnectionString(string? value)
    {
        if (ConnectionStringHelper.NormalizePastedText(value) == _lastCompletedG3ConnectionString)
        {
            return;
        }

        SelectedG3User = null;
        G3Users.Clear();
    }

    /// <summary>
    /// Order: not required gives None, blank gives Required, a normalized text equal to the last
    /// completed string gives the cached status, anything else None. For example, after "A" checked
    /// as Success, editing to "AB" shows None, and changing back to "A" shows Success again without
    /// a new check.
    /// </summary>
    private static FieldStatusInfo ResolveConnectionStatus(
        string? value,
        bool isRequired,
        string? lastCompletedConnectionString,
        FieldStatusInfo? lastCompletedStatus)
    {
        if (!isRequired)
        {
            return FieldStatusInfo.None;
        }

        if (string.IsNullOrWhiteSpace(value))
        {
            return FieldStatusInfo.Required;
        }

        if (ConnectionStringHelper.NormalizePastedText(value) == lastCompletedConnectionString &&
            lastCompletedStatus is not null)
        {
            return lastCompletedStatus;
        }

        return FieldStatusInfo.None;
    }

    /// <summary>
    /// Takes the field by reference so the field itself is nulled after cancel and dispose; a null
    /// field is ignored.
    /// </summary>
    private static void CancelConnectionCheck(ref CancellationTokenSource? cancellationTokenSource)
    {
        if (cancellationTokenSource is null)
        {
            return;
        }

        cancellationTokenSource.Cancel();
        cancellationTokenSource.Dispose();
        cancellationTokenSource = null;
    }

    /// <summary>
    /// Loads stored settings into the properties under _isApplyingSettings so no handler writes
    /// them back. Afterwards it marks the stored workbench path as loaded, captures its snapshot,
    /// logs validation, computes the field statuses and queues the permission check, all of which
    /// the flag suppressed.
    /// </summary>
    private void ApplySettingsFromService()
    {
        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        if (settings is null)
        {
            return;
        }

        _isApplyingSettings = true;
        try
        {
            WorkbenchRepositoryPath = settings.WorkbenchRepositoryPath;
            NormeRexExecutablePath = settings.NormeRexExecutablePath;
            // The histories are restored after the path fields are set; their persist calls are
            // not guarded by the flag, so cleaned histories are written to settings.
            RestoreNormeRexExecutableHistory(settings);
            RestoreWorkbenchRepositoryHistory(settings);
            G2DatabaseConnectionString = settings.G2DatabaseConnectionString;
            G3DatabaseConnectionString = settings.G3DatabaseConnectionString;
            G3Version = settings.G3Version;
            var targetVersion = settings.TargetSqlServerVersion;
            if (!SqlServerTargets.Any(option => option.Version == targetVersion))
            {
                targetVersion = SqlServerVersion.Version170;
                // Here an unknown stored version is corrected in settings as well as in the
                // property.
                settings.TargetSqlServerVersion = targetVersion;
            }

            TargetSqlServerVersion = targetVersion;
            IsExportG2DataEnabled = settings.IsExportG2DataEnabled;
            IsExportG3DataEnabled = settings.IsExportG3DataEnabled;
            SkipEmptyG2Scripts = settings.SkipEmptyG2Scripts;
            IsExportG2ExcelTemplatesEnabled = settings.IsExportG2ExcelTemplatesEnabled;

            // Without a stored user the existing empty G3Users collection is kept and
            // SelectedG3User stays null.
            if (!string.IsNullOrWhiteSpace(settings.G3LastSelectedUserLoginName) &&
                settings.G3LastSelectedUserId != Guid.Empty)
            {
                var user = new G3User(settings.G3LastSelectedUserId, settings.G3LastSelectedUserLoginName);
                G3Users = new ObservableCollection<G3User> { user };
                SelectedG3User = user;
            }

            SelectedCustomerScriptRepository = string.IsNullOrWhiteSpace(settings.SelectedCustomerScriptRepository)
                ? NoCustomerScriptRepositoryOption
                : settings.SelectedCustomerScriptRepository;
            // With the flag set, OnThemePreferenceChanged returns before persisting or applying
            // the theme.
            ThemePreference = settings.ThemePreference;
            DebuggerAttachTimeoutSeconds = settings.DebuggerAttachTimeoutSeconds;
        }
        finally
        {
            _isApplyingSettings = false;
        }

        _loadedWorkbenchRepositoryPath = WorkbenchLocationPath.Normalize(WorkbenchRepositoryPath);
        SyncWorkbenchLocationSnapshot();
        ValidateWorkbenchPathNonBlocking(WorkbenchRepositoryPath);
        UpdateG3ExportFieldStatuses();
        UpdateG2DatabaseConnectionStatus();
        QueueScriptDocumentationExportWarningCheck();
    }

    /// <summary>
    /// Runs on every change of the path text: persists it, updates its status and logs validation
    /// messages. Remembering the path and switching location settings happen only through
    /// TryRememberWorkbenchRepository.
    /// </summary>
    partial void OnWorkbenchRepositoryPathChanged(string value)
    {
        PersistPath(WorkbenchRepositoryPathProperty, value);
        UpdateWorkbenchRepositoryStatus(value);
        if (!_isApplyingSettings)
        {
            ValidateWorkbenchPathNonBlocking(value);
        }
    }

    partial void OnNormeRexExecutablePathChanged(string value)
    {
        PersistPath(NormeRexExecutablePathProperty, value);
        UpdateNormeRexExecutableStatus(value);
    }

    /// <summary>
    /// Any edit cancels a running G3 check. Outside settings application it also drops users loaded
    /// from a different connection; statuses are recomputed and the permission check is requeued
    /// for the new string.
    /// </summary>
    partial void OnG3DatabaseConnectionStringChanged(string value)
    {
        CancelConnectionCheck(ref _g3ConnectionCheckCts);
        PersistG3DatabaseConnectionString(value);
        if (!_isApplyingSettings)
        {
            InvalidateG3UserSelectionForEditedConnectionString(value);
        }

        UpdateG3ExportFieldStatuses();
        QueueScriptDocumentationExportWarningCheck();
    }

    partial void OnG2DatabaseConnectionStringChanged(string value)
    {
        // Cancels a running G2 check before the status is recomputed for the new text.
        CancelConnectionCheck(ref _g2ConnectionCheckCts);
        PersistG2DatabaseConnectionString(value);
        UpdateG2DatabaseConnectionStatus();
    }

    partial void OnSelectedCustomerScriptRepositoryChanged(string value)
    {
        PersistSelectedCustomerScriptRepository(value);
        UpdateCustomerScriptRepositoryFieldStatuses();
    }

    partial void OnG3VersionChanged(string value)
    {
        PersistG3Version(value);
        UpdateG3VersionStatus();
    }

    /// <summary>
    /// The target version is location-specific, so PersistAppSetting also refreshes the location
    /// snapshot for it.
    /// </summary>
    partial void OnTargetSqlServerVersionChanged(SqlServerVersion value)
    {
        PersistAppSetting(nameof(TargetSqlServerVersion), value);
    }

    /// <summary>
    /// Selection changes are persisted for the current location and trigger a new permission check
    /// for that user.
    /// </summary>
    partial void OnSelectedG3UserChanged(G3User? value)
    {
        PersistSelectedG3User(value);
        UpdateSelectedG3UserStatus();
        QueueScriptDocumentationExportWarningCheck();
    }

    partial void OnIsExportG2DataEnabledChanged(bool value)
    {
        PersistAppSetting(IsExportG2DataEnabledProperty, value);
        UpdateG2DatabaseConnectionStatus();
    }

    partial void OnIsExportG3DataEnabledChanged(bool value)
    {
        PersistAppSetting(IsExportG3DataEnabledProperty, value);
        UpdateG3ExportFieldStatuses();
        QueueScriptDocumentationExportWarningCheck();
    }

    partial void OnSkipEmptyG2ScriptsChanged(bool value)
    {
        PersistAppSetting(SkipEmptyG2ScriptsProperty, value);
    }

    partial void OnIsExportG2ExcelTemplatesEnabledChanged(bool value)
    {
        PersistAppSetting(IsExportG2ExcelTemplatesEnabledProperty, value);
    }

    partial void OnScriptDocumentationExportWarningChanged(string? value)
    {
        OnPropertyChanged(nameof(HasScriptDocumentationExportWarning));
    }

    /// <summary>
    /// During settings application the theme is neither persisted nor applied.
    /// </summary>
    partial void OnThemePreferenceChanged(ThemePreference value)
    {
        if (_isApplyingSettings)
        {
            return;
        }

        PersistAppSetting(ThemePreferenceProperty, value);
        ApplicationTheme.Apply(value);
    }

    partial void OnDebuggerAttachTimeoutSecondsChanged(int value)
    {
        if (_isApplyingSettings)
        {
            return;
        }

        // A negative value is replaced by the stored value, or by 300 without settings. The
        // assignment runs this handler again, which persists the replacement; entering -5 with 120
        // stored sets 120 and writes 120.
        if (value < 0)
        {
            var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
            DebuggerAttachTimeoutSeconds = settings?.DebuggerAttachTimeoutSeconds ?? 300;
            return;
        }

        PersistAppSetting(DebuggerAttachTimeoutSecondsProperty, value);
    }

    /// <summary>
    /// Only the two path property names are handled; other names are ignored. Path changes are
    /// global settings and do not update the location snapshot.
    /// </summary>
    private void PersistPath(string propertyName, string? value)
    {
        if (_isApplyingSettings)
        {
            return;
        }

        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        if (settings is null)
        {
            return;
        }

        if (propertyName == WorkbenchRepositoryPathProperty)
        {
            settings.WorkbenchRepositoryPath = value;
        }
        else if (propertyName == NormeRexExecutablePathProperty)
        {
            settings.NormeRexExecutablePath = value;
        }
    }

    /// <summary>
    /// Connection strings, version, selected user and repository are location-specific, so each
    /// write is followed by a snapshot under the loaded path.
    /// </summary>
    private void PersistG2DatabaseConnectionString(string? value)
    {
        if (_isApplyingSettings)
        {
            return;
        }

        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        if (settings is null)
        {
            return;
        }

        settings.G2DatabaseConnectionString = value;
        SyncWorkbenchLocationSnapshot();
    }

    private void PersistG3DatabaseConnectionString(string? value)
    {
        if (_isApplyingSettings)
        {
            return;
        }

        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        if (settings is null)
        {
            return;
        }

        settings.G3DatabaseConnectionString = value;
        SyncWorkbenchLocationSnapshot();
    }

    private void PersistG3Version(string? value)
    {
        if (_isApplyingSettings)
        {
            return;
        }

        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        if (settings is null)
        {
            return;
        }

        settings.G3Version = value;
        SyncWorkbenchLocationSnapshot();
    }

    private void PersistSelectedG3User(G3User? value)
    {
        if (_isApplyingSettings)
        {
            return;
        }

        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        if (settings is null)
        {
            return;
        }

        // No user is stored as Guid.Empty with an empty login, the combination the apply methods
        // treat as no stored user.
        if (value is null)
        {
            settings.G3LastSelectedUserId = Guid.Empty;
            settings.G3LastSelectedUserLoginName = string.Empty;
            SyncWorkbenchLocationSnapshot();
            return;
        }

        settings.G3LastSelectedUserId = value.UserId;
        settings.G3LastSelectedUserLoginName = value.LoginName;
        SyncWorkbenchLocationSnapshot();
    }

    /// <summary>
    /// Writes one setting by property name; unknown names change nothing. Only the
    /// location-specific names listed below refresh the snapshot, while theme and debugger timeout
    /// stay global.
    /// </summary>
    private void PersistAppSetting(string propertyName, object value)
    {
        if (_isApplyingSettings)
        {
            return;
        }

        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        if (settings is null)
        {
            return;
        }

        switch (propertyName)
        {
            case ThemePreferenceProperty:
                settings.ThemePreference = (ThemePreference)value;
                break;
            case DebuggerAttachTimeoutSecondsProperty:
                settings.DebuggerAttachTimeoutSeconds = (int)value;
                break;
            case IsExportG2DataEnabledProperty:
                settings.IsExportG2DataEnabled = (bool)value;
                break;
            case IsExportG3DataEnabledProperty:
                settings.IsExportG3DataEnabled = (bool)value;
                break;
            case SkipEmptyG2ScriptsProperty:
                settings.SkipEmptyG2Scripts = (bool)value;
                break;
            case IsExportG2ExcelTemplatesEnabledProperty:
                settings.IsExportG2ExcelTemplatesEnabled = (bool)value;
                break;
            case nameof(TargetSqlServerVersion):
                settings.TargetSqlServerVersion = (SqlServerVersion)value;
                break;
        }

        if (propertyName == IsExportG2DataEnabledProperty ||
            propertyName == IsExportG3DataEnabledProperty ||
            propertyName == SkipEmptyG2ScriptsProperty ||
            propertyName == IsExportG2ExcelTemplatesEnabledProperty ||
            propertyName == nameof(TargetSqlServerVersion))
        {
            SyncWorkbenchLocationSnapshot();
        }
    }

    /// <summary>
    /// Keeps the old selection when the new list contains it, otherwise selects the placeholder,
    /// then revalidates the selection against the new entries.
    /// </summary>
    private void ApplyCustomerScriptCatalog(IReadOnlyList<CustomerScriptRepositoryEntry> repositories)
    {
        var previousSelection = SelectedCustomerScriptRepository;
        _customerScriptRepositoryEntries = repositories;

        var items = repositories.Select(entry => entry.Name).ToList();

        InitializeCustomerScriptRepositoryList(items.ToArray());
        ResolveCustomerScriptRepositorySelectionAfterListUpdate(previousSelection);
        UpdateCustomerScriptRepositoryFieldStatuses();
    }

    /// <summary>
    /// Looks the selection up case-insensitively in the loaded entries and returns the entry's own
    /// name spelling with its URLs; all three stay null for the placeholder or an unknown name.
    /// </summary>
    private void TryResolveSelectedCustomerScriptRepository(out string? customerRepositoryName, out string? customerRepositoryZensaniaUrl, out string? customerRepositoryOriginalUrl)
    {
        customerRepositoryName = null;
        customerRepositoryZensaniaUrl = null;
        customerRepositoryOriginalUrl = null;

        if (IsNoCustomerScriptRepositorySelection(SelectedCustomerScriptRepository))
        {
            return;
        }

        var match = _customerScriptRepositoryEntries.FirstOrDefault(e =>
            string.Equals(e.Name, SelectedCustomerScriptRepository, StringComparison.OrdinalIgnoreCase));

        if (match is null)
        {
            return;
        }

        customerRepositoryName = match.Name;
        customerRepositoryZensaniaUrl = match.ZensaniaUrl;
        customerRepositoryOriginalUrl = match.OriginalUrl;
    }

    private void PersistSelectedCustomerScriptRepository(string value)
    {
        if (_isApplyingSettings)
        {
            return;
        }

        var settings = _settingsService?.Current ?? StaticAppSettings.Settings;
        if (settings is null)
        {
            return;
        }

        // The placeholder, null or blank is stored as an empty string, which the apply methods
        // read back as the placeholder.
        settings.SelectedCustomerScriptRepository = IsNoCustomerScriptRepositorySelection(value)
            ? string.Empty
            : value ?? string.Empty;
        SyncWorkbenchLocationSnapshot();
    }

    /// <summary>
    /// Null, blank and the exact placeholder text all mean no repository.
    /// </summary>
    private static bool IsNoCustomerScriptRepositorySelection(string? value) =>
        string.IsNullOrWhiteSpace(value) ||
        string.Equals(value, NoCustomerScriptRepositoryOption, StringComparison.Ordinal);

    /// <summary>
    /// Rebuilds the list in place with the placeholder first, then the catalog names in order; the
    /// collection instance stays the same for bindings.
    /// </summary>
    private void InitializeCustomerScriptRepositoryList(IReadOnlyList<string> catalogNames)
    {
        var items = new List<string> { NoCustomerScriptRepositoryOption };
        items.AddRange(catalogNames);
        ReplaceCollection(CustomerScriptRepositories, items);
    }

    private void ResolveCustomerScriptRepositorySelectionAfterListUpdate(string? previousSelection)
    {
        // Contains compares exactly, so a previous selection that differs only in letter case from
        // the new list falls back to the placeholder.
        if (previousSelection is not null &&
            !IsNoCustomerScriptRepositorySelection(previousSelection) &&
            CustomerScriptRepositories.Contains(previousSelection))
        {
            SelectedCustomerScriptRepository = previousSelection;
            return;
        }

        SelectedCustomerScriptRepository = NoCustomerScriptRepositoryOption;
    }

    /// <summary>
    /// Replaces the collection instance and keeps the selection by user id, switching to the
    /// matching object from the new list; a restored user with id X stays selected if the loaded
    /// users include X, otherwise the selection becomes null.
    /// </summary>
    private void ReloadG3Users(IReadOnlyList<G3User> users)
    {
        var previousSelection = SelectedG3User;
        G3Users = new ObservableCollection<G3User>(users);
        SelectedG3User = previousSelection is not null &&
                         G3Users.Any(user => user.UserId == previousSelection.UserId)
            ? G3Users.First(user => user.UserId == previousSelection.UserId)
            : null;
    }

    /// <summary>
    /// Clears and refills in place so bindings to the existing collection see the change.
    /// </summary>
    private static void ReplaceCollection(ObservableCollection<string> collection, IReadOnlyList<string> items)
    {
        collection.Clear();
        foreach (var item in items)
        {
            collection.Add(item);
        }
    }

    private static void ReplaceCollection(ObservableCollection<G3User> collection, IReadOnlyList<G3User> items)
    {
        collection.Clear();
        foreach (var item in items)
        {
            collection.Add(item);
        }
    }
}
