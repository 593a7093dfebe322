/*
 * Collects the settings for restoring one or more backup files to an SQL Server of a
 * configuration. The constructor fills the server, network location and drive lists from the
 * configuration and server info, using empty lists for null, and prefills the name and description
 * from the files. Several values are derived on each read: the file list text, the password and
 * exclude visibility, and ServerIsLocal, which the server setter re-announces. Choosing a
 * notification type shows or hides the e-mail field, and the OK command checks the server and name
 * before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Mvvm;
using DriveInfo = ZENSANIA.DatabaseManager.Contracts.Model.DriveInfo;

namespace ZENSANIA.DatabaseManager.ViewModel.Dialog;

/// <summary>
/// Values of the restore dialog; the ribbon builds one restore task per backup file from them. The
/// placeholder [BackupFileName] in the name and description stands for each file's name.
/// </summary>
public class RestoreDatabaseDialogViewModel : ViewModelBase
{
    private List<ManagedFile> _backupFiles;
    private SQLServerConnection _selectedSqlServer;
    private string _databaseNameOnServer;
    private string _taskDescription;
    private string _password;
    private bool _overwriteExistingDatabase;
    private NotificationType _selectedNotificationType;
    private List<string> _emailAdresses;
    private bool _emailAdressesVisible;
    private ZensaniaUserCreationType _zensaniaUserCreationType;
    private BackupTableExcludeSettings _selectedExcludeSettings;
    private string _excludeString;
    /// <summary>
    /// This field starts at DefaultExcludes; every other field starts at its type's default.
    /// </summary>
    private ExcludeStringType _excludeStringType = ExcludeStringType.DefaultExcludes;
    private string _customFolderToRestoreDatabase;
    private NetworkLocation _selectedNetworkLocation;
    private DriveInfo _selectedDriveToRestore;
    private RelayCommand<CancelEventArgs> _okButtonCommand;

    /// <summary>
    /// Distinct drops repeated values where enum names share one, while the two lists below keep
    /// every declared value. Each read builds a new list.
    /// </summary>
    public List<NotificationType> NotificationTypes => Enum.GetValues<NotificationType>().Distinct().ToList();
    public List<ZensaniaUserCreationType> ZensaniaUserCreationTypes => Enum.GetValues<ZensaniaUserCreationType>().ToList();
    public List<ExcludeStringType> ExcludeStringTypes => Enum.GetValues<ExcludeStringType>().ToList();
    /// <summary>
    /// Comes from the shared app settings and is null while those settings are not loaded.
    /// </summary>
    public ObservableCollection<BackupTableExcludeSettings> BackupExcludeSettingses => StaticAppSettings.Settings?.BackupExcludeSettingses;

    public List<ManagedFile> BackupFiles
    {
        get => _backupFiles;
        set
        {
            _backupFiles = value;
            RaisePropertyChanged(() => BackupFiles);
        }
    }

    /// <summary>
    /// Gives one line per file, name plus extension. For example, files Sales with .bak and Stock
    /// with .inbak give Sales.bak and Stock.inbak on two lines. It is null only when BackupFiles is
    /// null.
    /// </summary>
    public string BackupFilesString => BackupFiles == null ? null : string.Join("\n", BackupFiles.Select(x => x.FileName + x.Extension));

    /// <summary>
    /// Servers of the configuration to restore to.
    /// </summary>
    public List<SQLServerConnection> SqlServers { get; }

    public SQLServerConnection SelectedSqlServer
    {
        get => _selectedSqlServer;
        set
        {
            _selectedSqlServer = value;
            RaisePropertyChanged(() => SelectedSqlServer);
            // ServerIsLocal depends on the server, so bound controls are told to re-read it.
            RaisePropertyChanged(() => ServerIsLocal);
        }
    }

    /// <summary>
    /// A local server restores to its own data folder; only a remote one offers a drive.
    /// </summary>
    public bool ServerIsLocal => SelectedSqlServer?.IsLocalHost() == true;

    public string DatabaseNameOnServer
    {
        get => _databaseNameOnServer;
        set
        {
            _databaseNameOnServer = value;
            RaisePropertyChanged(() => DatabaseNameOnServer);
        }
    }

    public string TaskDescription
    {
        get => _taskDescription;
        set
        {
            _taskDescription = value;
            RaisePropertyChanged(() => TaskDescription);
        }
    }

    /// <summary>
    /// Shown when a file is an archive, whose password it is.
    /// </summary>
    public bool PasswordFieldVisible => BackupFiles?.Any(x => x.IsArchiveFile) == true;

    public string Password
    {
        get => _password;
        set
        {
            _password = value;
            RaisePropertyChanged(() => Password);
        }
    }

    public bool OverwriteExistingDatabase
    {
        get => _overwriteExistingDatabase;
        set
        {
            _overwriteExistingDatabase = value;
            RaisePropertyChanged(() => OverwriteExistingDatabase);
        }
    }

    public NotificationType SelectedNotificationType
    {
        get => _selectedNotificationType;
        set
        {
            _selectedNotificationType = value;
            RaisePropertyChanged(() => SelectedNotificationType);

            // Only EmailViaServer shows the address field; any other type hides it again.
            EmailAdressesVisible = value is NotificationType.EmailViaServer;
        }
    }

    public List<string> EmailAdresses
    {
        get => _emailAdresses;
        set
        {
            _emailAdresses = value;
            RaisePropertyChanged(() => EmailAdresses);
        }
    }

    public bool EmailAdressesVisible
    {
        get => _emailAdressesVisible;
        set
        {
            _emailAdressesVisible = value;
            RaisePropertyChanged(() => EmailAdressesVisible);
        }
    }

    public ZensaniaUserCreationType ZensaniaUserCreationType
    {
        get => _zensaniaUserCreationType;
        set
        {
            _zensaniaUserCreationType = value;
            RaisePropertyChanged(() => ZensaniaUserCreationType);
        }
    }

    /// <summary>
    /// Table excludes apply to version-independent backups (.inbak) only.
    /// </summary>
    public bool ExcludeSettingsVisible => BackupFiles?.Any(x => x.Extension == ".inbak") == true;

    public BackupTableExcludeSettings SelectedExcludeSettings
    {
        get => _selectedExcludeSettings;
        set
        {
            _selectedExcludeSettings = value;
            RaisePropertyChanged(() => SelectedExcludeSettings);
        }
    }

    public string ExcludeString
    {
        get => _excludeString;
        set
        {
            _excludeString = value;
            RaisePropertyChanged(() => ExcludeString);
        }
    }

    public ExcludeStringType ExcludeStringType
    {
        get => _excludeStringType;
        set
        {
            _excludeStringType = value;
            RaisePropertyChanged(() => ExcludeStringType);
        }
    }

    public string CustomFolderToRestoreDatabase
    {
        get => _customFolderToRestoreDatabase;
        set
        {
            _customFolderToRestoreDatabase = value;
            RaisePropertyChanged(() => CustomFolderToRestoreDatabase);
        }
    }

    /// <summary>
    /// This is the configuration's list object itself, or an empty list when none is given.
    /// </summary>
    public List<NetworkLocation> NetworkLocations { get; }

    public NetworkLocation SelectedNetworkLocation
    {
        get => _selectedNetworkLocation;
        set
        {
            _selectedNetworkLocation = value;
            RaisePropertyChanged(() => SelectedNetworkLocation);
        }
    }

    /// <summary>
    /// These are the drives reported in the server info, for choosing where a remote server
    /// restores to.
    /// </summary>
    public List<DriveInfo> Drives { get; }

    public DriveInfo SelectedDriveToRestore
    {
        get => _selectedDriveToRestore;
        set
        {
            _selectedDriveToRestore = value;
            RaisePropertyChanged(() => SelectedDriveToRestore);
        }
    }

    /// <summary>
    /// The command is always executable; the checks happen in the handler, which receives the
    /// dialog's closing arguments.
    /// </summary>
    public RelayCommand<CancelEventArgs> OkButtonClickCommand => _okButtonCommand ??= new RelayCommand<CancelEventArgs>(OkButtonCommand_Execute, (args) => { return true; });

    /// <summary>
    /// The checks run in order and stop at the first failure, so one click shows at most one
    /// warning.
    /// </summary>
    private void OkButtonCommand_Execute(CancelEventArgs args)
    {
        // Setting Cancel keeps the dialog open with the input intact.
        if (SelectedSqlServer == null)
        {
            DXMessageBox.Show("Please select the SQL server to restore to.", null, MessageBoxButton.OK, MessageBoxImage.Warning);
            args.Cancel = true;
            return;
        }

        // Whitespace alone counts as no name.
        if (string.IsNullOrWhiteSpace(DatabaseNameOnServer))
        {
            DXMessageBox.Show("Please enter the database name on the server.", null, MessageBoxButton.OK, MessageBoxImage.Warning);
            args.Cancel = true;
            return;
        }

        // Several files under one fixed name would overwrite each other.
        if (BackupFiles?.Count > 1 && !DatabaseNameOnServer.Contains("[BackupFileName]"))
        {
            // For example, two files restored under the name Sales are refused, while
            // Copy_[BackupFileName] passes. The match is case-sensitive.
            DXMessageBox.Show("Please add [BackupFileName] to the database name. Otherwise the multiple restore jobs cannot be created", null, MessageBoxButton.OK, MessageBoxImage.Warning);
            args.Cancel = true;
        }
    }

    public RestoreDatabaseDialogViewModel(List<ManagedFile> backupFiles, SqlServerInfo sqlServerInfo,
        SQLServerConnection sqlServerConnection, Configuration configuration)
    {
        // Null inputs become empty lists, so the Count check below works with no files given.
        BackupFiles = backupFiles ?? new List<ManagedFile>();
        // ToList copies the configuration's servers into a new list; the network locations and
        // drives below are used as given.
        SqlServers = configuration?.SQLServerConnections?.ToList() ?? new List<SQLServerConnection>();
        // This goes through the setter, so ServerIsLocal is announced as well.
        SelectedSqlServer = sqlServerConnection;
        NetworkLocations = configuration?.NetworkLocations ?? new List<NetworkLocation>();
        Drives = sqlServerInfo?.DriveInfos ?? new List<DriveInfo>();
        // One file keeps its name; several use the placeholder that each task replaces.
        string name = BackupFiles.Count == 1 ? BackupFiles[0].FileName : "[BackupFileName]";
        // For example, one file Sales gives the name Sales and the description Restore Sales. Zero
        // or three files give [BackupFileName] and Restore [BackupFileName].
        DatabaseNameOnServer = name;
        TaskDescription = $"Restore {name}";
        // Going through the setter, this also sets EmailAdressesVisible to false.
        SelectedNotificationType = NotificationType.ShowNotification;
        // This is the configuration's own list, not a copy; it is null when the configuration or
        // its list is null.
        EmailAdresses = configuration?.DefaultEmailAdresses;
    }

    /// <summary>
    /// Leaves every list null; BackupFilesString then yields null and the visibility flags yield
    /// false.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public RestoreDatabaseDialogViewModel()
    {
    }
}
