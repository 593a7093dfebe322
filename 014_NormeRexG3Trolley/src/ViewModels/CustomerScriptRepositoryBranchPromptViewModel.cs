/*
 * Backs a prompt asking whether to keep working on the current customer script repository branch
 * or create a new one, optionally under a typed name. The request decides what is offered and
 * shown, and a caller-supplied predicate judges the typed name. Ok and Cancel report the outcome
 * through the Confirmed and Cancelled events for the view to close on.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using NormeRex.G3.Trolley.Services.Git;
using NormeRex.G3.Trolley.Services.UI;

namespace NormeRex.G3.Trolley.ViewModels;

public sealed partial class CustomerScriptRepositoryBranchPromptViewModel : ObservableObject
{
    private readonly Func<string, bool> _isValidBranchName;

    [ObservableProperty]
    private bool _continueOnCurrentBranch;

    [ObservableProperty]
    private string _customNewBranchName = string.Empty;

    [ObservableProperty]
    private string? _validationMessage;

    public CustomerScriptRepositoryBranchPromptViewModel(
        CustomerScriptRepositoryBranchPromptRequest request,
        Func<string, bool> isValidBranchName)
    {
        _isValidBranchName = isValidBranchName;
        AllowContinueOnCurrentBranch = request.AllowContinueOnCurrentBranch;
        CurrentBranchName = request.CurrentBranchName ?? string.Empty;
        BranchDeletedWhenCreatingNew = request.BranchDeletedWhenCreatingNew;
        // Continuing is preselected whenever the request allows it, so the default choice never
        // needs a branch name.
        ContinueOnCurrentBranch = request.AllowContinueOnCurrentBranch;
    }

    public bool AllowContinueOnCurrentBranch { get; }

    public string CurrentBranchName { get; }

    public string? BranchDeletedWhenCreatingNew { get; }

    public bool ShowBranchDeleteWarning => !string.IsNullOrWhiteSpace(BranchDeletedWhenCreatingNew);

    public bool HasValidationMessage => !string.IsNullOrWhiteSpace(ValidationMessage);

    public event EventHandler? Confirmed;

    public event EventHandler? Cancelled;

    [RelayCommand]
    private void Ok()
    {
        // The continue flag only counts when the request allows it; if the request disallows it, a
        // true flag falls through to the new-branch path.
        if (ContinueOnCurrentBranch && AllowContinueOnCurrentBranch)
        {
            Confirmed?.Invoke(this, EventArgs.Empty);
            return;
        }

        // Only the trimmed copy is validated, and CustomNewBranchName itself keeps any surrounding
        // spaces. A blank entry such as "   " trims to "", skips the predicate and confirms.
        var candidateName = CustomNewBranchName.Trim();
        if (candidateName.Length > 0 && !_isValidBranchName(candidateName))
        {
            ValidationMessage = $"'{candidateName}' is not a valid branch name.";
            return;
        }

        ValidationMessage = null;
        Confirmed?.Invoke(this, EventArgs.Empty);
    }

    [RelayCommand]
    private void Cancel()
    {
        Cancelled?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Choosing to continue clears any error about the typed name, since that name no longer
    /// applies.
    /// </summary>
    partial void OnContinueOnCurrentBranchChanged(bool value)
    {
        if (value)
        {
            ValidationMessage = null;
        }
    }

    /// <summary>
    /// HasValidationMessage is computed, so its change is raised by hand to keep the view's binding
    /// current.
    /// </summary>
    partial void OnValidationMessageChanged(string? value)
    {
        OnPropertyChanged(nameof(HasValidationMessage));
    }
}
