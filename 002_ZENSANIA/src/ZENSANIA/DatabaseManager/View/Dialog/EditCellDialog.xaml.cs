/*
 * Code-behind that lets the bound view model close the dialog through its RequestClose event and
 * opens a separate viewer for the full error message. The handler moves to the new view model on
 * each DataContext change, so only the current view model can close the window.
 */
using System.Windows;
using ZENSANIA.DatabaseManager.ViewModel.Dialog;
using Wpf.Ui.Controls;

namespace ZENSANIA.DatabaseManager.View.Dialog
{
    public partial class EditCellDialog : FluentWindow
    {
        public EditCellDialog()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaching from the old view model stops it from closing this window and drops the
            // event's reference to the window.
            if (e.OldValue is EditCellDialogViewModel oldVm)
            {
                oldVm.RequestClose -= OnRequestClose;
            }

            if (e.NewValue is EditCellDialogViewModel newVm)
            {
                newVm.RequestClose += OnRequestClose;
            }
        }

        private void OnRequestClose(bool result)
        {
            // Setting DialogResult works only when the window was opened with ShowDialog.
            DialogResult = result;
            Close();
        }

        private void ReadMoreErrorButton_OnClick(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as EditCellDialogViewModel;
            // With no view model or a blank error message, no viewer opens.
            if (vm == null || string.IsNullOrWhiteSpace(vm.ErrorMessage))
            {
                return;
            }

            Window errorViewer = new ValueViewerDialog("Error details", vm.ErrorMessage, "Save error details")
            {
                Owner = this
            };

            errorViewer.ShowDialog();
        }
    }
}
