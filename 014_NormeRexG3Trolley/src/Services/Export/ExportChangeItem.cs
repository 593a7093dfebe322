namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// One changed file shown in the export changes dialog.
/// </summary>
public sealed record ExportChangeItem(string Name, string RelativePath, ExportFileChangeKind ChangeKind);
