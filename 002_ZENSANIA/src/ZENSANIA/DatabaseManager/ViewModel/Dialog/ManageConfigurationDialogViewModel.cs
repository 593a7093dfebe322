using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Force.DeepCloner;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Contracts.Model.Email;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Mvvm;

namespace ZENSANIA.DatabaseManager.ViewModel.Dialog;

/// <summary>
/// Edits one configuration (backend address, Windows credentials, temp path, e-mail server). An
/// existing configuration is edited as a copy, so a cancelled dialog changes nothing.
/// </summary>
public class ManageConfigurationDialogViewModel : ViewModelBase
{
    private Configuration _configuration;
    private RelayCommand<CancelEventArgs> _onClosing;

    public Configuration Configuration
    {
        get => _configuration;
        set
        {
            _configuration = value;
            RaisePropertyChanged(() => Configuration);
        }
    }

    /// <summary>
    /// Windows password of the configuration (stored encrypted).
    /// </summary>
    public string WindowsPassword
    {
        get => Configuration?.WindowsPassword;
        set
        {
            if (Configuration == null) return;
            Configuration.WindowsPassword = value;
            RaisePropertyChanged(() => WindowsPassword);
        }
    }

    public EmailServerSetting EmailServerSettings => Configuration?.EmailServerSetting;

    /// <summary>
    /// Temp folder of the configuration, typed as a path.
    /// </summary>
    public string TempPath
    {
        get => Configuration?.TemPath?.FullPath;
        set
        {
            if (Configuration == null) return;
            Configuration.TemPath = string.IsNullOrWhiteSpace(value) ? null : new DestinationPath(value);
            RaisePropertyChanged(() => TempPath);
        }
    }

    /// <summary>
    /// Checks the input before the dialog closes; setting Cancel keeps it open.
    /// </summary>
    public RelayCommand<CancelEventArgs> OnClosing => _onClosing ??= new RelayCommand<CancelEventArgs>(OnClosing_Execute, _ => true);

    private void OnClosing_Execute(CancelEventArgs args)
    {
        if (string.IsNullOrWhiteSpace(Configuration?.Name))
        {
            DXMessageBox.Show("Please enter a name for the configuration.", "Configuration", MessageBoxButton.OK, MessageBoxImage.Warning);
            args.Cancel = true;
            return;
        }

        if (!Configuration.IsLocalHost && string.IsNullOrWhiteSpace(Configuration.ServerAdress))
        {
            DXMessageBox.Show("Please enter the server address or mark the configuration as localhost.", "Configuration", MessageBoxButton.OK, MessageBoxImage.Warning);
            args.Cancel = true;
        }
    }

    /// <summary>
    /// A new configuration on this machine (the back end runs in-process); the first one of the
    /// list is named after it.
    /// </summary>
    public ManageConfigurationDialogViewModel(bool isFirstConfiguration)
    {
        Configuration = new Configuration
        {
            Name = isFirstConfiguration ? "Localhost" : null,
            IsLocalHost = true,
            ServerAdress = "localhost",
            EmailServerSetting = new EmailServerSetting()
        };
    }

    /// <summary>
    /// Edits a copy of the configuration.
    /// </summary>
    public ManageConfigurationDialogViewModel(Configuration configuration)
    {
        Configuration = configuration.DeepClone();
        Configuration.EmailServerSetting ??= new EmailServerSetting();
    }

    [ExcludeFromCodeCoverage]
    public ManageConfigurationDialogViewModel()
    {
    }
}
