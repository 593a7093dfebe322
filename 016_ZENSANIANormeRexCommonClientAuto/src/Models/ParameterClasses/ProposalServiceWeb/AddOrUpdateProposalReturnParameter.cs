/*
 * Reply to a proposal add-or-update, pairing the OperationResultWeb with the resulting
 * ProposalWebDto.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    public class AddOrUpdateProposalReturnParameter : IReturnParameterBase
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

        public AddOrUpdateProposalReturnParameter(){}

        /// <summary>
        /// Proposal defaults to null, so a failure reply can be built from the result alone.
        /// </summary>
        public AddOrUpdateProposalReturnParameter(OperationResultWeb result, ProposalWebDto proposal = null)
        {
            OperationResult = result;
            Proposal = proposal;
        }
    }
}
