namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.CrmGatewayServiceWeb
{
    /// <summary>
    /// The export parameter for CRM Gateway services
    /// </summary>
    public class ExportCrmDataParameters : IParameterBase
    {
        /// <summary>
        /// Gets the CRM object which should be exported
        /// </summary>
        public ProposalWebDto Proposal { get; set; }

        /// <summary>
        /// default constructor
        /// </summary>
        public ExportCrmDataParameters() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportCrmDataParameters"/> class.
        /// </summary>
        public ExportCrmDataParameters(ProposalWebDto proposal)
        {
            // The proposal is the object that is exported to the CRM system.
            Proposal = proposal;
        }
    }
}
