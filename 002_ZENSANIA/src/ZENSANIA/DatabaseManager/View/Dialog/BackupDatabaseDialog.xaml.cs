/*
 * Code-behind for the backup dialog. It focuses the file name box on open, appends a timestamp to
 * the name on request, and shows a hint about version independent backups. OK lets the bound view
 * model veto closing through a CancelEventArgs, and Cancel closes the dialog with a false result.
 */
using System;
using System.ComponentModel;
using System.Windows;
using ZENSANIA.DatabaseManager.Dialogs;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using Wpf.Ui.Controls;

namespace ZENSANIA.DatabaseManager.View.Dialog
{
    public partial class BackupDatabaseDialog : FluentWindow
    {
        public BackupDatabaseDialog()
        {
            InitializeComponent();
            BackupFilename.Focus();
        }

        private void AddDateButton_Click(object sender, RoutedEventArgs e)
        {
            // Appends an underscore and fourteen local-time digits (year, month, day, hour,
            // minute, second), so each click adds another suffix instead of replacing the last
            // one.
            BackupFilename.Text += $"_{DateTime.Now:yyyyMMddHHmmss}";
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog also closes it.
            DialogResult = false;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is BackupDatabaseDialogViewModel vm)
            {
                var args = new CancelEventArgs();
                // The command can set Cancel to keep the dialog open. Without a matching view
                // model the dialog closes with true and no check.
                vm.OkButtonClickCommand.Execute(args);
                if (args.Cancel)
                {
                    return;
                }
            }

            DialogResult = true;
        }

        private void ShowVersionIdependentHint_OnClick(object sender, RoutedEventArgs e)
        {
            DXMessageBox.Show("Version independent backups are designed to be imported in nearly every SQL-Server version. This type of backup is not stored as .bak and can only be restored with ZENSANIA-Database Manager. \n\nWarning: This feature is only designed for the purpose of downgrading to an older SQL-Server, and should not be used for every export. Also this type of backup is larger and takes more time!", "Version Independent Backups");
        }
    }
}
