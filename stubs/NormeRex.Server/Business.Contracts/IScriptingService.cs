// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
using System.Collections.Generic;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using ZENSANIA.NormeRex.Common.DataTransferObjects.Parameters;

namespace ZENSANIA.NormeRex.Business.Contracts.Services
{
    /// <summary>
    /// Script services of the business layer: external-debug checkout, its pre-check and its import.
    /// </summary>
    public interface IScriptingService
    {
        /// <summary>
        /// Generates the files of an external-debug checkout of all customer scripts.
        /// </summary>
        Result<ScriptCheckoutFiles> GenerateExternalDebugFiles(string architecture, string hostPath);

        /// <summary>
        /// Saves the changed scripts of a checkout (or only checks them when save is false).
        /// </summary>
        Result<ImportChangedScriptsResult> ImportChangedExternalDebugFiles(List<ScriptCheckoutFile> files, bool save);

        /// <summary>
        /// Checks the files of a checkout as a dry run of the import.
        /// </summary>
        Result<List<CheckResult>> PreCheckExternalDebugFiles(List<ScriptCheckoutFile> files, bool includeDocumentation);
    }
}
