namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.CrmGatewayServiceWeb
{
    /// <summary>
    /// Return parameter of the CRM Gateway import
    /// </summary>
    public class ImportCrmDataResultParameters : IReturnParameterBase
    {
        /// <summary>
        /// Gets or sets the operation result
        /// </summary>
        public OperationResultWeb OperationResult { get; set; }

        /// <summary>
        /// Gets or sets the imported CRM object
        /// </summary>
        public ProposalWebDto Proposal { get; set; }

        /// <summary>
        /// default constructor
        /// </summary>
        public ImportCrmDataResultParameters() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportCrmDataResultParameters"/> class.
        /// </summary>
        public ImportCrmDataResultParameters(OperationResultWeb result, ProposalWebDto proposal = null)
        {
            // The imported data comes back as a proposal. Proposal defaults to null when not
            // passed, so check OperationResult first.
            OperationResult = result;
            Proposal = proposal;
        }
    }
}
