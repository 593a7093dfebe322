/*
 * The three kinds of change an exported file can have: new, changed or deleted.
 */
namespace NormeRex.G3.Trolley.Services.Export;

public enum ExportFileChangeKind
{
    New,
    Changed,
    Deleted
}
