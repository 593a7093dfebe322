/*
 * Answers every branch prompt without asking the user, returning two false flags and no new branch
 * name.
 */
namespace NormeRex.G3.Trolley.Services.Git;

public sealed class AutomaticCustomerScriptRepositoryBranchPrompt : ICustomerScriptRepositoryBranchPrompt
{
    public CustomerScriptRepositoryBranchPromptResult Prompt(CustomerScriptRepositoryBranchPromptRequest request) =>
        new(false, false, NewBranchName: null);
}
