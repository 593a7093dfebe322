// Stand-in for the NormeRex server layer (not part of this repository): only what Trolley's Hosting code calls.
using System.Collections.Generic;
using ZENSANIA.NormeRex.Common.DataTransferObjects.CustomScripts;

namespace ZENSANIA.NormeRex.Business.Contracts.Services
{
    /// <summary>
    /// Outcome of an import of changed scripts.
    /// </summary>
    public class ImportChangedScriptsResult
    {
        /// <summary>
        /// The scripts that were saved.
        /// </summary>
        public List<CustomScriptDto> ChangedScripts { get; set; } = new List<CustomScriptDto>();

        /// <summary>
        /// The checkout index with the hashes of the saved scripts (UTF-8 JSON), or null.
        /// </summary>
        public byte[] UpdatedScriptIndexJson { get; set; }
    }
}
