/*
 * A contract for writing G2 Excel templates under a workbench root, returning a
 * WorkspaceOperationResult.
 */
using System.Collections.Generic;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Export;

public interface IG2ExcelTemplateExporter
{
    WorkspaceOperationResult Export(string workbenchRoot, IReadOnlyList<G2ExcelTemplate> templates);
}
