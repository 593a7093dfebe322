namespace NormeRex.G3.Trolley.ViewModels;

/// <summary>
/// Visual state of a configurable field's inline status indicator.
/// </summary>
public enum FieldStatusKind
{
    /// <summary>
    /// None means no status indicator is shown. Checking marks a check that is still running.
    /// </summary>
    None,
    Error,
    Success,
    Checking
}
