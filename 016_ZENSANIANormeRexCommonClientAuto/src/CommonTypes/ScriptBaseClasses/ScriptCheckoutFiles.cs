using System.Collections.Generic;

namespace ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses
{
    /// <summary>
    /// A whole script checkout as generated for external debugging: the files and the scripts.index.json.
    /// </summary>
    public class ScriptCheckoutFiles
    {
        /// <summary>
        /// Every file of the checkout.
        /// </summary>
        public List<ScriptCheckoutFile> Files { get; set; } = new List<ScriptCheckoutFile>();
    }
}
