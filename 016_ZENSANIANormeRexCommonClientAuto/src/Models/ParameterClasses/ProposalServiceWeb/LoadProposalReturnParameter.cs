/*
 * Reply to a proposal load: the OperationResultWeb plus the loaded ProposalWebDto.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    public class LoadProposalReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public ProposalWebDto Proposal
        {
            get;
            set;
        }

        public LoadProposalReturnParameter(){}

        /// <summary>
        /// Proposal defaults to null when only the result is passed, which suits a reply with
        /// nothing loaded.
        /// </summary>
        public LoadProposalReturnParameter(OperationResultWeb result, ProposalWebDto proposal = null)
        {
            OperationResult = result;
            Proposal = proposal;
        }

    }
}
