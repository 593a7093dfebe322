using System.Windows;
using NormeRex.G3.Trolley.ViewModels;

namespace NormeRex.G3.Trolley;

/// <summary>
/// Asks whether to continue on the current branch of the customer script repository or to create a new one.
/// </summary>
public partial class CustomerScriptRepositoryBranchPromptDialog : Window
{
    /// <summary>
    /// DialogResult is true when the view model raises Confirmed and false when it raises Cancelled.
    /// </summary>
    public CustomerScriptRepositoryBranchPromptDialog(CustomerScriptRepositoryBranchPromptViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        viewModel.Confirmed += (_, _) => DialogResult = true;
        viewModel.Cancelled += (_, _) => DialogResult = false;
    }
}
