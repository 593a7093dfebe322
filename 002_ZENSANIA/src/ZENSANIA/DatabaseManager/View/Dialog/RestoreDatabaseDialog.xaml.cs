/*
 * Code-behind for the restore dialog. It focuses the target database name on load, can append a
 * timestamp to that name, and lets the user pick a restore folder that is stored in the view
 * model. OK first runs the view model's command with a CancelEventArgs, and the dialog closes with
 * true only if the command did not set Cancel.
 */
using System.ComponentModel;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using ZENSANIA.DatabaseManager.Controls;
using Wpf.Ui.Controls;
using TextBox = Wpf.Ui.Controls.TextBox;
using Button = Wpf.Ui.Controls.Button;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;

namespace ZENSANIA.DatabaseManager.View.Dialog
{
    public partial class RestoreDatabaseDialog : FluentWindow
    {
        /// <summary>
        /// The control is looked up by automation id each time this property is read.
        /// </summary>
        private TextBox DatabaseNameOnServer => this.FindByAutomationId<TextBox>("DatabaseNameOnServer");

        public RestoreDatabaseDialog()
        {
            InitializeComponent();

            Loaded += (_, _) => DatabaseNameOnServer?.Focus();
        }

        private void AddDateButton_Click(object sender, RoutedEventArgs e)
        {
            // Appends an underscore and the local time as 14 digits in yyyyMMddHHmmss order to
            // whatever name is already typed.
            DatabaseNameOnServer.Text += $"_{DateTime.Now:yyyyMMddHHmmss}";
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is RestoreDatabaseDialogViewModel vm)
            {
                var request = new CancelEventArgs();
                // If the command sets Cancel, the dialog stays open. Without a matching view
                // model, OK closes with true directly.
                vm.OkButtonClickCommand.Execute(request);
                if (request.Cancel)
                {
                    return;
                }
            }

            DialogResult = true;
        }

        private void PickFolder(object sender, RoutedEventArgs e)
        {
            if (DataContext is not RestoreDatabaseDialogViewModel vm)
            {
                return;
            }

            var dialog = new OpenFolderDialog { Title = "Pick restore folder" };
            // Only a non-blank folder that exists is used as the picker's starting point.
            if (!string.IsNullOrWhiteSpace(vm.CustomFolderToRestoreDatabase) && Directory.Exists(vm.CustomFolderToRestoreDatabase))
            {
                dialog.InitialDirectory = vm.CustomFolderToRestoreDatabase;
            }

            if (dialog.ShowDialog(this) == true)
            {
                // A cancelled picker leaves the stored folder unchanged.
                vm.CustomFolderToRestoreDatabase = dialog.FolderName;
            }
        }
    }
}
