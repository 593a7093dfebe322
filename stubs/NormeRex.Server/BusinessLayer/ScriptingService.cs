// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
// Generating, checking and saving scripts needs the NormeRex business layer and script compiler, which
// this stand-in does not have: each call returns a failed result that says so.
using System.Collections.Generic;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.NormeRex.Business.Contracts.Services;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using ZENSANIA.NormeRex.Common.DataTransferObjects.Parameters;

namespace ZENSANIA.NormeRex.Server.BusinessLayer
{
    /// <summary>
    /// Stand-in for the business layer's script service.
    /// </summary>
    public class ScriptingService : IScriptingService
    {
        private const string NotAvailable = "The NormeRex business layer is not available in this build (stand-in).";

        /// <inheritdoc />
        public Result<ScriptCheckoutFiles> GenerateExternalDebugFiles(string architecture, string hostPath)
        {
            return new Error<ScriptCheckoutFiles>(NotAvailable);
        }

        /// <inheritdoc />
        public Result<ImportChangedScriptsResult> ImportChangedExternalDebugFiles(List<ScriptCheckoutFile> files, bool save)
        {
            return new Error<ImportChangedScriptsResult>(NotAvailable);
        }

        /// <inheritdoc />
        public Result<List<CheckResult>> PreCheckExternalDebugFiles(List<ScriptCheckoutFile> files, bool includeDocumentation)
        {
            return new Error<List<CheckResult>>(NotAvailable);
        }
    }
}
