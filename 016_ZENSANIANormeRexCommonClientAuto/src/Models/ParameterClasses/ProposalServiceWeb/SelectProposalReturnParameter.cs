/*
 * Reply to a proposal selection, pairing the OperationResultWeb with the selected proposal as a
 * string.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    public class SelectProposalReturnParameter : IReturnParameterBase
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

        public SelectProposalReturnParameter(){}

        /// <summary>
        /// Proposal defaults to null when only the result is passed.
        /// </summary>
        public SelectProposalReturnParameter(OperationResultWeb result, string proposal = null)
        {
            OperationResult = result;
            Proposal = proposal;
        }
    }
}
