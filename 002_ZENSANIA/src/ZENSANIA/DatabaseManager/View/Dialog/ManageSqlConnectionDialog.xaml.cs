/*
 * Code-behind for the modal window that edits the SQL connection held in
 * ManageSqlConnectionDialogViewModel.SqlConnection. On load the stored SQL password is copied into
 * the password box, and each later edit is copied back. Both steps are skipped while SqlConnection
 * is null. Cancel and OK only set DialogResult.
 */
using Wpf.Ui.Controls;
using System.Windows;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using ZENSANIA.DatabaseManager.Controls;

namespace ZENSANIA.DatabaseManager.View.Dialog
{
    /// <summary>
    /// Interaction logic for ManageSqlConnectionDialog.xaml
    /// </summary>
    public partial class ManageSqlConnectionDialog : FluentWindow
    {
        /// <summary>
        /// Looked up by automation id on every read, so the load handler checks it for null before
        /// use.
        /// </summary>
        private PasswordBox SqlPasswordBox => this.FindByAutomationId<PasswordBox>("SqlPasswordBox");

        public ManageSqlConnectionDialog()
        {
            InitializeComponent();
            Loaded += ManageSqlConnectionDialog_Loaded;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ManageSqlConnectionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Initialize SQL password from ViewModel
            if (DataContext is ManageSqlConnectionDialogViewModel vm && vm.SqlConnection != null)
            {
                if (SqlPasswordBox != null)
                {
                    // A null stored password appears as an empty box.
                    SqlPasswordBox.Password = vm.SqlConnection.SqlPassword ?? string.Empty;
                }
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes with true at once, and no view-model command here can stop the close.
            DialogResult = true;
        }
        private void SqlPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (sender is PasswordBox pb && DataContext is ManageSqlConnectionDialogViewModel vm && vm.SqlConnection != null)
            {
                // Edits made while SqlConnection is null are dropped and not stored anywhere.
                vm.SqlConnection.SqlPassword = pb.Password;
            }
        }
    }
}
