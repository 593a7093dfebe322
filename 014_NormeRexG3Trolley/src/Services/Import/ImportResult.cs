/*
 * Outcome of an import run: a success flag plus collected log lines.
 */
namespace NormeRex.G3.Trolley.Services.Import;

public sealed record ImportResult(bool Success, IReadOnlyList<string> LogLines);
