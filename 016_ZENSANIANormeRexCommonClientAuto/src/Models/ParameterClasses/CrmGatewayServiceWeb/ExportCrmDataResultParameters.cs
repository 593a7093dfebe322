namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.CrmGatewayServiceWeb
{
    /// <summary>
    /// Return parameter of the CRM Gateway export
    /// </summary>
    public class ExportCrmDataResultParameters : IReturnParameterBase
    {
        /// <summary>
        /// Gets or sets the operation result
        /// </summary>
        public OperationResultWeb OperationResult { get; set; }

        /// <summary>
        /// Gets or sets the exported CRM object
        /// </summary>
        public ProposalWebDto Proposal { get; set; }

        /// <summary>
        /// default constructor
        /// </summary>
        public ExportCrmDataResultParameters() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportCrmDataResultParameters"/> class.
        /// </summary>
        public ExportCrmDataResultParameters(OperationResultWeb result, ProposalWebDto proposal = null)
        {
            // Proposal defaults to null when not passed, so check OperationResult first.
            OperationResult = result;
            Proposal = proposal;
        }
    }
}
