/*
 * Immutable outcome of a repository diff: a success flag, the changed items, and an optional error
 * message.
 */
using NormeRex.G3.Trolley.Services.Export;

namespace NormeRex.G3.Trolley.Services.Git;

public sealed record CustomerScriptRepositoryDiffResult(
    bool Success,
    IReadOnlyList<ExportChangeItem> Items,
    string? ErrorMessage);
