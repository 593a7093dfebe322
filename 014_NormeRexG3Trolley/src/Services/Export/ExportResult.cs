namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Aggregated outcome of an exporter run.
/// </summary>
public sealed record ExportResult(bool Success, IReadOnlyList<string> LogLines);
