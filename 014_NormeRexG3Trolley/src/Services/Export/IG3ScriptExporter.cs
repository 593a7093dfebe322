/*
 * A contract for writing ScriptCheckoutFiles into a workbench root, given the NormeRex executable
 * path, with a WorkspaceOperationResult as the outcome.
 */
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Export;

public interface IG3ScriptExporter
{
    WorkspaceOperationResult Export(
        string workbenchRoot,
        ScriptCheckoutFiles checkoutFiles,
        string normeRexExecutablePath);
}
