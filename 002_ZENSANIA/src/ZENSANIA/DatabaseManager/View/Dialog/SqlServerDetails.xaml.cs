/*
 * Forwards user actions on the SQL Server details window to SqlServerDetailsViewModel commands.
 * Loading runs LoadedCommand, and each server setting edit or chosen backup folder runs
 * ServerManipulationStarted. Every handler does nothing when DataContext is not that view model.
 */
using System.Windows;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using Wpf.Ui.Controls;

namespace ZENSANIA.DatabaseManager.View.Dialog;

public partial class SqlServerDetails : FluentWindow
{
    public SqlServerDetails()
    {
        InitializeComponent();
    }

    private void BrowseBackupDirectory_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new Microsoft.Win32.OpenFolderDialog();

        // A cancelled folder picker changes nothing and does not mark the server as edited.
        if (dialog.ShowDialog(this) != true)
            return;

        if (DataContext is SqlServerDetailsViewModel viewModel &&
            viewModel.DetailedSqlServerInfo is { } info)
        {
            // The folder is stored on the server info and also shown in the text box.
            info.BackupDirectory = dialog.FolderName;
            BackupDirectoryTextBox.Text = dialog.FolderName;
            viewModel.ServerManipulationStarted.Execute(null);
        }
    }

    private void ServerSetting_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
    {
        if (DataContext is SqlServerDetailsViewModel viewModel)
        {
            viewModel.ServerManipulationStarted.Execute(null);
        }
    }

    private void SqlServerDetails_Loaded(object sender, RoutedEventArgs e)
    {
        if (DataContext is SqlServerDetailsViewModel viewModel)
        { viewModel.LoadedCommand.Execute(null); }
    }
}
