using System.Windows;
using NormeRex.G3.Trolley.ViewModels;

namespace NormeRex.G3.Trolley;

/// <summary>
/// Lists the files an export changed in the customer script repository.
/// </summary>
public partial class ExportChangeDialog : Window
{
    /// <summary>
    /// The dialog closes when the view model raises Confirmed.
    /// </summary>
    public ExportChangeDialog(ExportChangeDialogViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        viewModel.Confirmed += (_, _) => Close();
    }
}
