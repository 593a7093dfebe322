/*
 * Asks the user, on the WPF UI thread, how to handle the customer script repository branch. Prompt
 * switches onto the application dispatcher and builds a view model whose branch-name check runs
 * git check-ref-format --branch in the checkout path. It then shows a modal dialog owned by the
 * main window and maps the dialog's outcome to a result record.
 */
using System.Windows;
using NormeRex.G3.Trolley.Services.Git;
using NormeRex.G3.Trolley.ViewModels;

namespace NormeRex.G3.Trolley.Services.UI;

public sealed class CustomerScriptRepositoryBranchPromptService : ICustomerScriptRepositoryBranchPrompt
{
    private readonly IGitCli _gitCli;

    public CustomerScriptRepositoryBranchPromptService(IGitCli gitCli)
    {
        this._gitCli = gitCli;
    }

    public CustomerScriptRepositoryBranchPromptResult Prompt(
        CustomerScriptRepositoryBranchPromptRequest request)
    {
        Application app = Application.Current;
        // Without a running application there is no dispatcher, so this throws instead of
        // returning a cancelled result.
        if (app?.Dispatcher is not { } dispatcher)
        {
            throw new InvalidOperationException(
                "Customer script branch prompt requires a running WPF application.");
        }

        return dispatcher.Invoke(() =>
        {
            // The name check blocks the UI thread until git returns; a successful run means git
            // accepts the name as a branch name.
            CustomerScriptRepositoryBranchPromptViewModel viewModel =
                new(
                    request,
                    branchName => _gitCli
                        .RunAsync(
                            request.CheckoutPath,
                            ["check-ref-format", "--branch", branchName])
                        .GetAwaiter()
                        .GetResult()
                        .IsSuccess);

            CustomerScriptRepositoryBranchPromptDialog dialog =
                new(viewModel)
                {
                    Owner = Application.Current?.MainWindow
                };

            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult != true)
            {
                return new CustomerScriptRepositoryBranchPromptResult(
                    Cancelled: true,
                    ContinueOnCurrentBranch: false,
                    NewBranchName: null);
            }

            // Staying on the current branch counts only when the request allows it; otherwise the
            // typed name is used.
            if (viewModel.ContinueOnCurrentBranch &&
                request.AllowContinueOnCurrentBranch)
            {
                return new CustomerScriptRepositoryBranchPromptResult(
                    Cancelled: false,
                    ContinueOnCurrentBranch: true,
                    NewBranchName: null);
            }

            // Blank input, such as three spaces, trims to empty and becomes null, so the result is
            // neither cancelled nor continuing and names no branch.
            string trimmed = viewModel.CustomNewBranchName.Trim();
            return new CustomerScriptRepositoryBranchPromptResult(
                Cancelled: false,
                ContinueOnCurrentBranch: false,
                NewBranchName: trimmed.Length == 0 ? null : trimmed);
        });
    }
}
