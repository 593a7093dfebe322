/*
 * Reply to proposal creation. It pairs the OperationResultWeb with the created proposal as a
 * string, not a ProposalWebDto.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    public class CreateProposalReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public string Proposal
        {
            get;
            set;
        }

        public CreateProposalReturnParameter(){}

        /// <summary>
        /// Proposal defaults to null when only the result is passed.
        /// </summary>
        public CreateProposalReturnParameter(OperationResultWeb result, string proposal = null)
        {
            OperationResult = result;
            Proposal = proposal;
        }
    }
}
