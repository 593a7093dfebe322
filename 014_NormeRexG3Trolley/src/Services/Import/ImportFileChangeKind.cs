namespace NormeRex.G3.Trolley.Services.Import;

/// <summary>
/// Kind of change detected for a script file in the import set.
/// </summary>
public enum ImportFileChangeKind
{
    /// <summary>
    /// Each value stands for one kind of change to a script file in the import set.
    /// </summary>
    New,
    Changed,
    Deleted
}
