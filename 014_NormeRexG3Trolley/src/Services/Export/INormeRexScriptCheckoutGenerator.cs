/*
 * A contract that produces external debug ScriptCheckoutFiles, wrapped in a Result, from a
 * connection string, a selected G3User, an executable path and an architecture string.
 */
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;

namespace NormeRex.G3.Trolley.Services.Export;

public interface INormeRexScriptCheckoutGenerator
{
    Result<ScriptCheckoutFiles> GenerateExternalDebugFiles(
        string connectionString,
        Database.G3User selectedUser,
        string normeRexExecutablePath,
        string architecture);
}
