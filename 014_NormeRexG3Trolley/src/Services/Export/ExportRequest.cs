using NormeRex.G3.Trolley.Services.Database;
using Microsoft.SqlServer.Management.Smo;

namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Describes one exporter run.
/// </summary>
/// <param name="WorkbenchRepositoryPath">Workbench repository folder that receives exported files.</param>
/// <param name="G3DatabaseConnectionString">Optional native SQL Server connection string for the G3 database; used when the G2 database connection is not available.</param>
/// <param name="G2DatabaseConnectionString">Optional native SQL Server connection string for scripts that require both G3 and G2; used only for the SpaceRequest script.</param>
/// <param name="G3Version">Detected G3 version, surfaced to the script as <c>COMMON_ZensaniaVersion_G2GenDB</c> token data.</param>
/// <param name="SelectedG3User">Selected NormeRex G3 user, surfaced to the script as <c>currentLogUser_G3GenDB</c>.</param>
/// <param name="IsExportG2DataEnabled">Enables the legacy Builder 2 SpaceRequest data export.</param>
/// <param name="SkipEmptyG2Scripts">Passes the skip-empty-scripts internal argument to legacy G2 exports.</param>
/// <param name="IsExportG2ExcelTemplatesEnabled">Enables legacy G2 Excel templates such as <c>AlarmList_G2orG3.xlsm</c> with the G2 data export.</param>
/// <param name="IsExportG3DataEnabled">Enables selected G3 scripts like Reflection reports.</param>
/// <param name="NormeRexExecutablePath">Path to the NormeRex executable the script will launch after attaching.</param>
/// <param name="DebuggerAttachTimeoutSeconds">Maximum time the script should wait for the developer to attach the VS Code debugger.</param>
/// <param name="CustomerScriptRepositoryName">ZENSANIA-owned customer script checkout name.</param>
/// <param name="CustomerScriptRepositoryZensaniaUrl">ZENSANIA-owned customer script checkout clone URL.</param>
/// <param name="CustomerScriptRepositoryOriginalUrl">Original upstream customer script repository URL for Update.</param>
public sealed record ExportRequest(
    string WorkbenchRepositoryPath,
    string? G3DatabaseConnectionString,
    string? G2DatabaseConnectionString,
    string G3Version,
    G3User SelectedG3User,
    bool IsExportG2DataEnabled,
    bool SkipEmptyG2Scripts,
    bool IsExportG2ExcelTemplatesEnabled,
    bool IsExportG3DataEnabled,
    string? NormeRexExecutablePath,
    int DebuggerAttachTimeoutSeconds = 300,
    string? CustomerScriptRepositoryName = null,
    string? CustomerScriptRepositoryZensaniaUrl = null,
    string? CustomerScriptRepositoryOriginalUrl = null,
    SqlServerVersion TargetSqlServerVersion = SqlServerVersion.Version170);
