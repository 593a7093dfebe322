/*
 * Shows a settings view model in a window and closes it when the view model raises Confirmed or
 * Cancelled, setting DialogResult to true or false respectively.
 */
using System.Windows;
using ViewModel = NormeRex.G3.Trolley.ViewModels.SettingsDialogViewModel;

namespace NormeRex.G3.Trolley;

public partial class SettingsDialog : Window
{
    public SettingsDialog(ViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        viewModel.Confirmed += (_, _) =>
        {
            DialogResult = true;
            Close();
        };
        viewModel.Cancelled += (_, _) =>
        {
            DialogResult = false;
            Close();
        };
    }
}
