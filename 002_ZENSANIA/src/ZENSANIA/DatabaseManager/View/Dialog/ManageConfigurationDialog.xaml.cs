/*
 * Bridges the Windows and e-mail password boxes to the configuration view model. On Loaded, both
 * boxes are filled from the view model. Each edit is written back: the Windows password as typed,
 * the e-mail password encrypted into the e-mail server settings. OK runs the view model's
 * OnClosing command, which can cancel closing, and Cancel closes with a false result.
 */
using System.ComponentModel;
using System.Windows;
using ZENSANIA.Cryptor;
using ZENSANIA.DatabaseManager.Controls;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using Wpf.Ui.Controls;

namespace ZENSANIA.DatabaseManager.View.Dialog
{
    public partial class ManageConfigurationDialog : FluentWindow
    {
        /// <summary>
        /// Runs a fresh automation id search on every access, so it returns null if no such box
        /// exists and each use costs a tree lookup.
        /// </summary>
        private PasswordBox WindowsPasswordBox =>
        DialogControlHelper.FindByAutomationId<PasswordBox>(this, "WindowsPasswordBox");

        private PasswordBox EmailPasswordBox =>
        DialogControlHelper.FindByAutomationId<PasswordBox>(this, "EmailPasswordBox");


        public ManageConfigurationDialog()
        {
            InitializeComponent();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void EmailPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (sender is PasswordBox pb)
            {
                if (DataContext is ManageConfigurationDialogViewModel vm)
                {
                    if (vm.EmailServerSettings is { } settings)
                    {
                        // Every change writes the encrypted password into the e-mail settings, as
                        // the task worker decrypts it. The change is dropped when no settings exist.
                        settings.ServerPassword = PasswordCryptor.Encrypt(pb.Password);
                    }
                }
            }
        }

        private void ManageConfigurationDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is not ManageConfigurationDialogViewModel vm)
            {
                return;
            }

            // The property is read twice here, so the search runs twice.
            if (WindowsPasswordBox is not null)
            {
                // A null view model value shows as an empty box.
                WindowsPasswordBox.Password = vm.WindowsPassword ?? string.Empty;
            }

            if (vm.EmailServerSettings is { } settings && EmailPasswordBox is not null)
            {
                // The stored value is encrypted, so it is decrypted for display. A null result
                // from Decrypt becomes an empty box.
                EmailPasswordBox.Password = PasswordCryptor.Decrypt(settings.ServerPassword) ?? string.Empty;
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is ManageConfigurationDialogViewModel vm)
            {
                var args = new CancelEventArgs();
                // Setting Cancel in the command keeps the dialog open, for example on invalid
                // input. Without a matching view model the dialog closes with true.
                vm.OnClosing.Execute(args);
                if (args.Cancel)
                {
                    return;
                }
            }

            DialogResult = true;
        }

        private void WindowsPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (sender is PasswordBox pb)
            {
                if (DataContext is ManageConfigurationDialogViewModel vm)
                {
                    // Stored as typed, unlike the e-mail password, which is kept encrypted.
                    vm.WindowsPassword = pb.Password;
                }
            }
        }
    }
}
