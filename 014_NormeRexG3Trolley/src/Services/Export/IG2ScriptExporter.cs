/*
 * A contract for writing G2 scripts under a workbench root, returning a WorkspaceOperationResult;
 * callers that omit the flag get skipEmptyScripts true.
 */
using System.Collections.Generic;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Export;

public interface IG2ScriptExporter
{
    WorkspaceOperationResult Export(
        string workbenchRoot,
        IReadOnlyList<G2Script> scripts,
        bool skipEmptyScripts = true);
}
