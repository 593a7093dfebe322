/*
 * A synchronous contract that turns a branch prompt request into its prompt result.
 */
namespace NormeRex.G3.Trolley.Services.Git;

public interface ICustomerScriptRepositoryBranchPrompt
{
    CustomerScriptRepositoryBranchPromptResult Prompt(CustomerScriptRepositoryBranchPromptRequest request);
}
