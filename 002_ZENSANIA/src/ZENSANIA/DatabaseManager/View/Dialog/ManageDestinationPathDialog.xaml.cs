/*
 * Code-behind for the modal window that edits a destination folder entry through
 * ManageDestinationPathDialogViewModel. On load it focuses the name box and copies the view
 * model's Windows password into the password box, and after that every edit is copied back into
 * the view model. The folder picker writes the chosen folder into the view model's Path. OK lets
 * the view model's command decide whether the window may close.
 */
using Microsoft.Win32;
using Wpf.Ui.Controls;
using System.ComponentModel;
using System.Windows;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using ZENSANIA.DatabaseManager.Controls;

namespace ZENSANIA.DatabaseManager.View.Dialog
{
    /// <summary>
    /// Interaction logic for ManageDestinationPathDialog.xaml
    /// </summary>
    public partial class ManageDestinationPathDialog : FluentWindow
    {
        /// <summary>
        /// Both controls are looked up by automation id each time the property is read, so the code
        /// null-checks them or uses ?. before using them.
        /// </summary>
        private TextBox NameTextEdit => this.FindByAutomationId<TextBox>("NameTextEdit");
        private PasswordBox WindowsPasswordBox => this.FindByAutomationId<PasswordBox>("WindowsPasswordBox");

        public ManageDestinationPathDialog()
        {
            InitializeComponent();
            Loaded += ManageDestinationPathDialog_Loaded;
        }

        private void ManageDestinationPathDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is ManageDestinationPathDialogViewModel vm)
            {
                // Focus name field
                (NameTextEdit as UIElement)?.Focus();
                // Initialize password box with current VM value
                if (WindowsPasswordBox != null)
                {
                    // A null password in the view model shows as an empty box instead of failing.
                    WindowsPasswordBox.Password = vm.WindowsPassword ?? string.Empty;
                }
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is ManageDestinationPathDialogViewModel vm)
            {
                var cancelEventArgs = new CancelEventArgs();
                vm.OnOkButtonClick.Execute(cancelEventArgs);
                // The view model keeps the window open by setting Cancel, for example when its own
                // checks fail. Without a matching DataContext the dialog simply closes with true.
                if (cancelEventArgs.Cancel) return;
            }
            DialogResult = true;
        }
        private void OpenDirectoryPicker(object sender, RoutedEventArgs e)
        {
            var picker = new OpenFolderDialog { Title = "Pick destination folder" };
            // Optional initial directory if provided
            if (DataContext is ManageDestinationPathDialogViewModel vm && !string.IsNullOrWhiteSpace(vm.Path) && System.IO.Directory.Exists(vm.Path))
            {
                // Only an existing folder is used as the starting point, so an empty, blank or
                // missing Path leaves the picker on its default location.
                picker.InitialDirectory = vm.Path;
            }
            // ShowDialog returns a nullable bool, and only true means a folder was chosen.
            // Cancelling the picker leaves Path unchanged.
            if (picker.ShowDialog(this) == true)
            {
                if (DataContext is ManageDestinationPathDialogViewModel vm2)
                {
                    vm2.Path = picker.FolderName;
                }
            }
        }

        private void WindowsPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (sender is PasswordBox pb && DataContext is ManageDestinationPathDialogViewModel vm)
            {
                // Copies each edit into the view model, so it holds the current password when OK
                // runs its command.
                vm.WindowsPassword = pb.Password;
            }
        }
    }
}
