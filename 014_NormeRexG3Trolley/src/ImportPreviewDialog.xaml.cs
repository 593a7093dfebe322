using System.Windows;
using NormeRex.G3.Trolley.ViewModels;

namespace NormeRex.G3.Trolley;

/// <summary>
/// Shows the scripts an import would save and lets the user choose which ones.
/// </summary>
public partial class ImportPreviewDialog : Window
{
    /// <summary>
    /// DialogResult is true when the view model raises Confirmed and false when it raises Cancelled.
    /// </summary>
    public ImportPreviewDialog(ImportPreviewDialogViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        viewModel.Confirmed += (_, _) => DialogResult = true;
        viewModel.Cancelled += (_, _) => DialogResult = false;
    }
}
