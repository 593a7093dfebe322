/*
 * Holds the state of the dialog that gathers options for backing up one or more databases: paths,
 * file name, compression, password, table exclusions and notification. The constructor fills in
 * defaults from the given database names and connection. Several setters cascade, so choosing a
 * compression or a notification type shows or hides the password or e-mail fields. The OK command
 * validates before the dialog closes by setting Cancel on the passed CancelEventArgs. It blocks a
 * multi-database backup whose file name lacks the [DatabaseName] placeholder, and asks for
 * confirmation when a remote server would write to a non-UNC path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Helper;
using ZENSANIA.DatabaseManager.Mvvm;
using System.Collections.ObjectModel;
using System.Linq;
using ZENSANIA.Cryptor;
using ZENSANIA.DatabaseManager.Dialogs.Model;

namespace ZENSANIA.DatabaseManager.ViewModel.Dialog;

public class BackupDatabaseDialogViewModel : ViewModelBase
{
    /// <summary>
    /// Returns the collection held in StaticAppSettings itself, so edits made through the dialog
    /// change the shared settings.
    /// </summary>
    public ObservableCollection<BackupTableExcludeSettings> BackupExcludeSettingses => StaticAppSettings.Settings.BackupExcludeSettingses;

    public bool IsExpressBackup { get; set; }
    private SQLServerConnection _sqlServerConnection;
    private string[] _databaseNames;
    private DestinationPath _backupPath;
    private string _backupFilename;
    private bool _useSqlServerVersionIndependentBackup;
    private List<BackupCompressionType> _backupCompressions;
    private BackupTableExcludeSettings _selectedExcludeSettings;
    private bool _excludeSettingsSelected;
    private string _excludeString;
    private string _taskDescription;
    private BackupCompressionType _selectedComrepssion;
    private bool _passwordFieldVisible;
    private string _password;
    private RelayCommand _openPasswordList;
    private bool _deleteDatabaseAfterBackup;
    private bool _overwriteExistingBackup;
    private NotificationType _selectedNotificationType;
    private List<string> _emailAdresses;
    private bool _emailAdressesVisible;
    private RelayCommand<CancelEventArgs> _okButtonCommand;
    private ExcludeStringType _excludeStringType = ExcludeStringType.DefaultExcludes;

    public List<ExcludeStringType> ExcludeStringTypes => Enum.GetValues<ExcludeStringType>().ToList();
    /// <summary>
    /// Distinct drops repeated values, so enum members that share an underlying value appear only
    /// once.
    /// </summary>
    public List<NotificationType> NotificationTypes => Enum.GetValues<NotificationType>().Distinct().ToList();

    public SQLServerConnection SqlServerConnection
    {
        get => _sqlServerConnection;
        set
        {
            _sqlServerConnection = value;
            RaisePropertyChanged(() => SqlServerConnection);
        }
    }

    public string[] DatabaseNames
    {
        get => _databaseNames;
        set
        {
            _databaseNames = value;
            RaisePropertyChanged(() => DatabaseNames);
        }
    }

    /// <summary>
    /// Joins the names one per line, so {"A","B"} gives "A\nB"; yields null while no names are set.
    /// It raises no change notification of its own.
    /// </summary>
    public string DatabasenamesString => DatabaseNames == null ? null : string.Join("\n", DatabaseNames);

    public DestinationPath BackupPath
    {
        get => _backupPath;
        set
        {
            _backupPath = value;
            RaisePropertyChanged(() => BackupPath);
        }
    }

    /// <summary>
    /// Set only in the constructor and may be null; the OK check reads it with ?. and treats null
    /// as not a network path.
    /// </summary>
    public DestinationPath TempPath { get; }

    public string BackupFilename
    {
        get => _backupFilename;
        set
        {
            _backupFilename = value;
            RaisePropertyChanged(() => BackupFilename);
        }
    }

    public bool UseSqlServerVersionIndependentBackup
    {
        get => _useSqlServerVersionIndependentBackup;
        set
        {
            // The early return skips the notification and the password cascade when the value is
            // unchanged.
            if (_useSqlServerVersionIndependentBackup == value) return;

            _useSqlServerVersionIndependentBackup = value;

            // Switching this off does not show the password field again; visibility is set again
            // only on the next compression change.
            if (value)
            {
                //disable password field when independent backup is set
                PasswordFieldVisible = false;
            }

            RaisePropertyChanged(() => UseSqlServerVersionIndependentBackup);
        }
    }

    public List<BackupCompressionType> BackupCompressions
    {
        get => _backupCompressions;
        set
        {
            _backupCompressions = value;
            RaisePropertyChanged(() => BackupCompressions);
        }
    }

    public BackupTableExcludeSettings SelectedExcludeSettings
    {
        get => _selectedExcludeSettings;
        set
        {
            if (_selectedExcludeSettings == value) return;
            _selectedExcludeSettings = value;
            // Keeps the flag in step with the selection, so a null selection clears it.
            ExcludeSettingsSelected = value != null;
            RaisePropertyChanged(() => SelectedExcludeSettings);
        }
    }

    public bool ExcludeSettingsSelected
    {
        get => _excludeSettingsSelected;
        set
        {
            if (_excludeSettingsSelected == value) return;
            _excludeSettingsSelected = value;
            RaisePropertyChanged(() => ExcludeSettingsSelected);
        }
    }

    public ExcludeStringType ExcludeStringType
    {
        get => _excludeStringType;
        set
        {
            if (_excludeStringType == value) return;
            _excludeStringType = value;
            RaisePropertyChanged(() => ExcludeStringType);
        }
    }
    public string ExcludeString
    {
        get => _excludeString;
        set
        {
            if (_excludeString == value) return;

            _excludeString = value;
            RaisePropertyChanged(() => ExcludeString);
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

    public BackupCompressionType SelectedComrepssion
    {
        get => _selectedComrepssion;
        set
        {
            _selectedComrepssion = value;
            RaisePropertyChanged(() => SelectedComrepssion);

            // Only PasswordProtectedZip shows the password field; any other compression hides it.
            PasswordFieldVisible = value is BackupCompressionType.PasswordProtectedZip;
        }
    }

    public bool PasswordFieldVisible
    {
        get => _passwordFieldVisible;
        set
        {
            _passwordFieldVisible = value;
            RaisePropertyChanged(() => PasswordFieldVisible);
        }
    }

    public string Password
    {
        get => _password;
        set
        {
            _password = value;
            RaisePropertyChanged(() => Password);
        }
    }

    public RelayCommand OpenPasswordList => _openPasswordList ??= new RelayCommand(OpenPasswordList_Execute, () => { return true; });

    /// <summary>
    /// Lets the user pick a stored password instead of typing one, and copies it into Password when
    /// the dialog is confirmed.
    /// </summary>
    private void OpenPasswordList_Execute()
    {
        var window = new FormDialog("Password List") { LabelHorizontalAlignment = TextAlignment.Left, DescriptionWidth = 100 };
        
        // Each stored password string is decrypted with PasswordCryptor before listing; the
        // combobox preselects the first entry, or null when the list is empty.
        var passwords = new List<object>(StaticAppSettings.Settings.PasswordList.Passwords.Select(x => PasswordCryptor.Decrypt(x.PasswordString)));
        ComboboxFormElement org = window.AddCombobox(null, passwords, passwords.FirstOrDefault());
        
        var result = window.ShowDialog();
        // ShowDialog returns bool?, so only an explicit true copies the selection; cancelling or
        // closing leaves Password unchanged.
        if (result == true)
        {
            Password = (string)org.SelectedItem;
        }
    }
    public bool DeleteDatabaseAfterBackup
    {
        get => _deleteDatabaseAfterBackup;
        set
        {
            _deleteDatabaseAfterBackup = value;
            RaisePropertyChanged(() => DeleteDatabaseAfterBackup);
        }
    }

    public bool OverwriteExistingBackup
    {
        get => _overwriteExistingBackup;
        set
        {
            _overwriteExistingBackup = value;
            RaisePropertyChanged(() => OverwriteExistingBackup);
        }
    }

    public NotificationType SelectedNotificationType
    {
        get => _selectedNotificationType;
        set
        {
            _selectedNotificationType = value;
            RaisePropertyChanged(() => SelectedNotificationType);

            // Only EmailViaServer shows the e-mail address list; every other type hides it.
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

    public RelayCommand<CancelEventArgs> OkButtonClickCommand => _okButtonCommand ??= new RelayCommand<CancelEventArgs>(OkButtonCommand_Execute, (args) => { return true; });

    private void OkButtonCommand_Execute(CancelEventArgs args)
    {
        // With two or more databases, each backup job needs its own file name, so the placeholder
        // is required. Both checks run even after this one has set Cancel.
        if (DatabaseNames.Length > 1 && !BackupFilename.Contains("[DatabaseName]"))
        {
            DXMessageBox.Show("Please add [DatabaseName] to the backup file name. Otherwise the multiple database backup jobs cannot be created", null, MessageBoxButton.OK, MessageBoxImage.Warning);
            args.Cancel = true;
        }

        // Applies only when the server is remote and the destination is not a network path.
        if (!SqlServerConnection.IsLocalHost() && (!BackupPath.IsNetworkPath))
        {
            // The warning is skipped if the temp path is UNC or a version-independent backup is
            // chosen. Any answer other than Yes keeps the dialog open.
            if((TempPath?.IsNetworkPath != true) && !UseSqlServerVersionIndependentBackup)
            {
                var result = DXMessageBox.Show("Backup from remote Servers cannot be backed up to local folders due to Microsoft SQL Server restrictions. To backup them, your destination or temp path musst be UNC paths.\n\nShould this backup be tried anyway?", "Backup Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (result != MessageBoxResult.Yes) args.Cancel = true;
            }
        }
    }
    private readonly ViewModelLocator _locator = new ViewModelLocator();

    public BackupDatabaseDialogViewModel(string[] databaseNames, SQLServerConnection sqlServerConnection,
        DestinationPath backupPath, DestinationPath tempPath, bool isExpressBackup)
    {
        // Express backups drop None from the list, so a compressed type must be chosen.
        BackupCompressions = Enum.GetValues(typeof(BackupCompressionType)).Cast<BackupCompressionType>().Distinct().ToList();
        if (isExpressBackup) BackupCompressions.Remove(BackupCompressionType.None);
        DatabaseNames = databaseNames;
        SqlServerConnection = sqlServerConnection;
        BackupPath = backupPath;
        TempPath = tempPath;
        IsExpressBackup = isExpressBackup;
        // One database named "Sales" gives "Sales_" plus a 14-digit local timestamp. Several
        // databases give "[DatabaseName]_" plus the timestamp.
        BackupFilename = (databaseNames.Length == 1 ? databaseNames.FirstOrDefault() : "[DatabaseName]") + $"_{DateTime.Now:yyyyMMddHHmmss}";
        // Assigned through the setter so the e-mail field visibility is set too, here to hidden.
        SelectedNotificationType = NotificationType.ShowNotification;
        // Casting to nullable lets FirstOrDefault return null when None is absent, as for express
        // backups, so the first remaining type is chosen. The setter then sets password
        // visibility.
        SelectedComrepssion = BackupCompressions.OfType<BackupCompressionType?>()
                                  .FirstOrDefault(x => x == BackupCompressionType.None)
                              ?? BackupCompressions.FirstOrDefault();
        // The description names the single database, or reads "Backup Multiple Databases".
        TaskDescription = $"Backup {(databaseNames.Length == 1 ? databaseNames.FirstOrDefault() : "Multiple Databases")}";
    }

    /// <summary>
    /// Leaves every field at its default without running the setup above.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public BackupDatabaseDialogViewModel()
    {
    }

   
}
