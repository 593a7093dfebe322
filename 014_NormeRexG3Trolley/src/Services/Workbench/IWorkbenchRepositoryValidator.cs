namespace NormeRex.G3.Trolley.Services.Workbench;

/// <summary>
/// Validates the configured <c>Repository_Workbench</c> root. The validator is read-only
/// and never executes Git commands; it inspects the filesystem only.
/// </summary>
public interface IWorkbenchRepositoryValidator
{
    /// <summary>
    /// Inspects <paramref name="workbenchRepositoryPath"/> and returns a path-keyed map of
    /// validation results. Empty / whitespace input is treated as "no repository configured".
    /// </summary>
    ValidationResult Validate(string? workbenchRepositoryPath);
}
