using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Force.DeepCloner;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.Mvvm;

namespace ZENSANIA.DatabaseManager.ViewModel.Dialog;

/// <summary>
/// Edits one backup folder ("destination path") of a configuration. An existing path is edited as a
/// copy with the same Id, so a cancelled dialog changes nothing.
/// </summary>
public class ManageDestinationPathDialogViewModel : ViewModelBase
{
    private DestinationPath _destinationPath;
    private RelayCommand<CancelEventArgs> _onOkButtonClick;

    public DestinationPath DestinationPath
    {
        get => _destinationPath;
        set
        {
            _destinationPath = value;
            RaisePropertyChanged(() => DestinationPath);
        }
    }

    public string Name
    {
        get => DestinationPath?.Name;
        set
        {
            DestinationPath.Name = value;
            RaisePropertyChanged(() => Name);
        }
    }

    /// <summary>
    /// Folder of the destination path; a UNC folder marks it as a network path.
    /// </summary>
    public string Path
    {
        get => DestinationPath?.FilePath;
        set
        {
            DestinationPath.FilePath = value;
            DestinationPath.IsNetworkPath = IsUncPath(value);
            RaisePropertyChanged(() => Path);
        }
    }

    public string WindowsUsername
    {
        get => DestinationPath?.WindowsUsername;
        set
        {
            DestinationPath.WindowsUsername = value;
            RaisePropertyChanged(() => WindowsUsername);
        }
    }

    public string WindowsPassword
    {
        get => DestinationPath?.WindowsPassword;
        set
        {
            DestinationPath.WindowsPassword = value;
            RaisePropertyChanged(() => WindowsPassword);
        }
    }

    /// <summary>
    /// Checks the input before the dialog closes; setting Cancel keeps it open.
    /// </summary>
    public RelayCommand<CancelEventArgs> OnOkButtonClick => _onOkButtonClick ??= new RelayCommand<CancelEventArgs>(OnOkButtonClick_Execute, _ => true);

    private void OnOkButtonClick_Execute(CancelEventArgs args)
    {
        if (string.IsNullOrWhiteSpace(Path))
        {
            DXMessageBox.Show("Please enter the folder of the destination path.", "Destination path", MessageBoxButton.OK, MessageBoxImage.Warning);
            args.Cancel = true;
            return;
        }

        // Without a name the folder's own name is shown.
        if (string.IsNullOrWhiteSpace(Name))
            Name = new System.IO.DirectoryInfo(Path).Name;
    }

    /// <summary>
    /// A new destination path with the configuration's Windows credentials.
    /// </summary>
    public ManageDestinationPathDialogViewModel(string windowsUsername, string windowsPassword, string preselectedPath)
    {
        DestinationPath = new DestinationPath { WindowsUsername = windowsUsername };
        WindowsPassword = windowsPassword;
        if (!string.IsNullOrWhiteSpace(preselectedPath))
            Path = preselectedPath;
    }

    /// <summary>
    /// Edits a copy of the destination path.
    /// </summary>
    public ManageDestinationPathDialogViewModel(DestinationPath destinationPath)
    {
        DestinationPath = destinationPath.DeepClone();
    }

    [ExcludeFromCodeCoverage]
    public ManageDestinationPathDialogViewModel()
    {
    }

    private static bool IsUncPath(string path)
    {
        return !string.IsNullOrWhiteSpace(path) && Uri.TryCreate(path, UriKind.Absolute, out Uri uri) && uri.IsUnc;
    }
}
