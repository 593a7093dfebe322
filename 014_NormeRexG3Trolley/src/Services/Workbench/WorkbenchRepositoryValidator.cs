/*
 * Runs quick file-system checks on a workbench path and stops at the first failure: a blank path,
 * a missing folder, or no .git entry.
 */
namespace NormeRex.G3.Trolley.Services.Workbench;

public sealed class WorkbenchRepositoryValidator : IWorkbenchRepositoryValidator
{
    public ValidationResult Validate(string workbenchRepositoryPath)
    {
        if (string.IsNullOrWhiteSpace(workbenchRepositoryPath))
        {
            return ValidationResult.Failure("Workbench repository path is empty.");
        }

        if (!Directory.Exists(workbenchRepositoryPath))
        {
            return ValidationResult.Failure(
                $"Workbench repository does not exist: {workbenchRepositoryPath}");
        }

        string gitPath = Path.Combine(workbenchRepositoryPath, ".git");
        // A .git file counts as well as a folder, which covers worktrees and submodules, where
        // .git is a file that points elsewhere.
        if (!Directory.Exists(gitPath) && !File.Exists(gitPath))
        {
            return ValidationResult.Failure(
                $"Workbench path is not a git repository: {workbenchRepositoryPath}");
        }

        return ValidationResult.Success("Workbench repository passed basic checks.");
    }
}
