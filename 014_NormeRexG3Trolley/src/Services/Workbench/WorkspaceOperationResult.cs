/*
 * Reports whether a workspace step succeeded, with its messages in order.
 */
namespace NormeRex.G3.Trolley.Services.Workbench;

public sealed record WorkspaceOperationResult(bool Success, IReadOnlyList<string> Messages);
