/*
 * Code-behind for the modal window that asks which database name to use when moving a database to
 * a server. On load the name box gets focus, and a button can append a timestamp to the name. OK
 * runs the view model's OkButtonClickCommand, which may stop the window from closing.
 */
using Wpf.Ui.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using ZENSANIA.DatabaseManager.Controls;

namespace ZENSANIA.DatabaseManager.View.Dialog
{
    /// <summary>
    /// Interaction logic for MoveDatabaseToServerDialog.xaml
    /// </summary>
    public partial class MoveDatabaseToServerDialog : FluentWindow
    {
        private TextBox? DatabaseNameOnServer => this.FindByAutomationId<TextBox>("DatabaseNameOnServer");

        public MoveDatabaseToServerDialog()
        {
            InitializeComponent();
            Loaded += (_, _) => (DatabaseNameOnServer as UIElement)?.Focus();
        }

        private void AddDateButton_Click(object sender, RoutedEventArgs e)
        {
            // Appends an underscore and the local time as 14 digits, from year down to second, so
            // "Sales" becomes "Sales_" followed by those digits. Each click adds another suffix,
            // and the ! assumes the box was found.
            DatabaseNameOnServer!.Text += $"_{DateTime.Now:yyyyMMddHHmmss}";
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is MoveDatabaseToServerDialogViewModel viewModel)
            {
                var cancelEventArgs = new CancelEventArgs();
                viewModel.OkButtonClickCommand.Execute(cancelEventArgs);

                // The command sets Cancel to keep the window open. With no matching DataContext
                // the dialog closes with true.
                if (cancelEventArgs.Cancel)
                    return;
            }
            DialogResult = true;
        }
    }
}
