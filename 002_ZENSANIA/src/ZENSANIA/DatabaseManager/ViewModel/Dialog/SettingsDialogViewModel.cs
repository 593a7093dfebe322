/*
 * Holds the settings dialog's values as bindable properties that only store the value and raise
 * change notifications. Passwords are encrypted with PasswordCryptor as they are added, so entries
 * added here hold only the encrypted string, and NewPassword keeps the plain text only until it is
 * added. AddPassword and RemovePassword are re-evaluated whenever NewPassword or SelectedPassword
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZENSANIA.Cryptor;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Mvvm;

namespace ZENSANIA.DatabaseManager.ViewModel.Dialog;

/// <summary>
/// Values of the application settings dialog; the ribbon copies them into the settings on OK.
/// </summary>
public class SettingsDialogViewModel : ViewModelBase
{
    private bool _allowOnlyOneInstance;
    private bool _minimizeToTray;
    private bool _minimizeToTryOnClosing;
    /// <summary>
    /// Collections start empty rather than null, so bindings and AddPassword work before the caller
    /// assigns its own.
    /// </summary>
    private List<Configuration> _configurationsList = [];
    private Guid? _selectedConfiguration;
    private ObservableCollection<PasswordEntry> _passwordList = [];
    private ObservableCollection<BackupTableExcludeSettings> _backupExcludeSettings = [];
    private string _newPassword;
    private PasswordEntry _selectedPassword;
    private RelayCommand _addPassword;
    private RelayCommand _removePassword;

    public bool AllowOnlyOneInstance
    {
        get => _allowOnlyOneInstance;
        set
        {
            _allowOnlyOneInstance = value;
            RaisePropertyChanged(() => AllowOnlyOneInstance);
        }
    }

    public bool MinimizeToTray
    {
        get => _minimizeToTray;
        set
        {
            _minimizeToTray = value;
            RaisePropertyChanged(() => MinimizeToTray);
        }
    }

    public bool MinimizeToTryOnClosing
    {
        get => _minimizeToTryOnClosing;
        set
        {
            _minimizeToTryOnClosing = value;
            RaisePropertyChanged(() => MinimizeToTryOnClosing);
        }
    }

    /// <summary>
    /// Configurations to pick the start configuration from.
    /// </summary>
    public List<Configuration> ConfigurationsList
    {
        get => _configurationsList;
        set
        {
            // Only replacing the whole list notifies the view; List<T> raises no events when items
            // are added or removed.
            _configurationsList = value;
            RaisePropertyChanged(() => ConfigurationsList);
        }
    }

    /// <summary>
    /// Id of the configuration selected at start; null for the last used one.
    /// </summary>
    public Guid? SelectedConfiguration
    {
        get => _selectedConfiguration;
        set
        {
            _selectedConfiguration = value;
            RaisePropertyChanged(() => SelectedConfiguration);
        }
    }

    /// <summary>
    /// Stored archive passwords (encrypted).
    /// </summary>
    public ObservableCollection<PasswordEntry> PasswordList
    {
        get => _passwordList;
        set
        {
            // The password commands work on whichever collection is current, so a replaced list
            // takes later additions and removals.
            _passwordList = value;
            RaisePropertyChanged(() => PasswordList);
        }
    }

    public ObservableCollection<BackupTableExcludeSettings> BackupExcludeSettings
    {
        get => _backupExcludeSettings;
        set
        {
            _backupExcludeSettings = value;
            RaisePropertyChanged(() => BackupExcludeSettings);
        }
    }

    /// <summary>
    /// Plain password typed to be added to the list.
    /// </summary>
    public string NewPassword
    {
        get => _newPassword;
        set
        {
            _newPassword = value;
            RaisePropertyChanged(() => NewPassword);
            // AddPassword's CanExecute reads NewPassword, so each change must re-query it.
            AddPassword.RaiseCanExecuteChanged();
        }
    }

    public PasswordEntry SelectedPassword
    {
        get => _selectedPassword;
        set
        {
            _selectedPassword = value;
            RaisePropertyChanged(() => SelectedPassword);
            // RemovePassword's CanExecute reads SelectedPassword, so each change must re-query it.
            RemovePassword.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Adds the typed password, encrypted, to the list.
    /// </summary>
    public RelayCommand AddPassword => _addPassword ??= new RelayCommand(() =>
    {
        // Only the encrypted form is stored. Clearing NewPassword afterwards also disables the
        // command until something is typed again. A password of spaces only passes the check,
        // because it uses IsNullOrEmpty and not IsNullOrWhiteSpace.
        PasswordList.Add(new PasswordEntry { PasswordString = PasswordCryptor.Encrypt(NewPassword) });
        NewPassword = null;
    }, () => !string.IsNullOrEmpty(NewPassword));

    /// <summary>
    /// ObservableCollection.Remove does nothing and returns false if the entry is no longer in the
    /// list.
    /// </summary>
    public RelayCommand RemovePassword => _removePassword ??= new RelayCommand(() => PasswordList.Remove(SelectedPassword), () => SelectedPassword != null);
}
