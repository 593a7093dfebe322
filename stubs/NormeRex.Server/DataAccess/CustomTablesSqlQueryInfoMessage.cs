// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
namespace ZENSANIA.NormeRex.Server.DataAccess.Core.System.CustomTables
{
    /// <summary>
    /// An info message SQL Server sent while a custom table query ran.
    /// </summary>
    public class CustomTablesSqlQueryInfoMessage
    {
    }
}
