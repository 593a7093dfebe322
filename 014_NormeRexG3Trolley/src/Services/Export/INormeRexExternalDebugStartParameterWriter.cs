/*
 * A contract for configuring external debugging of a NormeRex executable against a workbench root
 * and a G3 connection; the attach timeout defaults to 300 seconds.
 */
using NormeRex.G3.Trolley.Services.Workbench;

namespace NormeRex.G3.Trolley.Services.Export;

public interface INormeRexExternalDebugStartParameterWriter
{
    WorkspaceOperationResult ConfigureExternalDebug(
        string normeRexExecutablePath,
        string workbenchRoot,
        string g3DatabaseConnectionString,
        int debuggerAttachTimeoutSeconds = 300);
}
