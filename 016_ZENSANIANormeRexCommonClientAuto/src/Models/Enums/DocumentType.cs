namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums
{
    /// <summary>
    /// Project is 0 and is therefore the default when a caller leaves the type unset.
    /// </summary>
    public enum DocumentType
    {
        /// <summary>
        /// The referenced document type is a PROJECT document.
        /// </summary>
        Project,

        /// <summary>
        /// The referenced document type is a PROPOSAL document.
        /// </summary>
        Proposal,

        /// <summary>
        /// The referenced document type is a CONFIGURATION ITEMS document (BOM).
        /// </summary>
        ConfigurationItem
    }
}
