/*
 * A contract for exporting table schema through a connection string into a workbench root,
 * scripted for a chosen SMO SqlServerVersion.
 */
using NormeRex.G3.Trolley.Services.Workbench;
using Microsoft.SqlServer.Management.Smo;

namespace NormeRex.G3.Trolley.Services.Export;

public interface IG3TableSchemaExporter
{
    WorkspaceOperationResult Export(
        string workbenchRoot,
        string connectionString,
        SqlServerVersion targetVersion);
}
