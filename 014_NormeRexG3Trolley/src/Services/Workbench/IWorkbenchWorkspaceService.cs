namespace NormeRex.G3.Trolley.Services.Workbench;

/// <summary>
/// Initializes local REMove work areas and workbench Git exclusions.
/// </summary>
public interface IWorkbenchWorkspaceService
{
    /// <summary>
    /// Prepares the local work areas under the workbench root.
    /// </summary>
    WorkspaceOperationResult EnsureWorkAreas(string workbenchRoot);

    /// <summary>
    /// Adds the workbench Git exclusions under the same root.
    /// </summary>
    WorkspaceOperationResult EnsureGitExclude(string workbenchRoot);
}
