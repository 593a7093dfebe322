/*
 * Immutable preview row holding the display name, path, change kind, error and warning counts, and
 * joined message details.
 */
namespace NormeRex.G3.Trolley.Services.Import;

public sealed record ImportPreviewItem( string Name,
                                        string RelativePath,
                                        ImportFileChangeKind ChangeKind,
                                        int ErrorCount,
                                        int WarningCount,
                                        string Details = "" );
