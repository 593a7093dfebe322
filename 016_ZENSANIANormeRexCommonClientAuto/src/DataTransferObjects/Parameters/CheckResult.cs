using System.Collections.Generic;

namespace ZENSANIA.NormeRex.Common.DataTransferObjects.Parameters
{
    /// <summary>
    /// Outcome of checking one item (for example a script file of an import) before it is saved.
    /// </summary>
    public class CheckResult
    {
        /// <summary>
        /// Extra information that identifies the item; for checkout files its relative path.
        /// </summary>
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// Display name of the item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// What saving the item would do; null when the check does not say.
        /// </summary>
        public CheckResultStatus? Status { get; set; }

        /// <summary>
        /// Errors, warnings and notes found for the item.
        /// </summary>
        public List<CheckResultMessage> Messages { get; set; } = new List<CheckResultMessage>();
    }
}
