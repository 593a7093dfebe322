/*
 * Two immutable records carry a branch prompt's inputs: checkout path, whether continuing is
 * allowed, and two branch names. They also carry its answer: cancelled, continue, or a new branch
 * name.
 */
namespace NormeRex.G3.Trolley.Services.Git;

public sealed record CustomerScriptRepositoryBranchPromptRequest(
    string CheckoutPath,
    bool AllowContinueOnCurrentBranch,
    string CurrentBranchName,
    string BranchDeletedWhenCreatingNew);

public sealed record CustomerScriptRepositoryBranchPromptResult(
    bool Cancelled,
    bool ContinueOnCurrentBranch,
    string? NewBranchName);
