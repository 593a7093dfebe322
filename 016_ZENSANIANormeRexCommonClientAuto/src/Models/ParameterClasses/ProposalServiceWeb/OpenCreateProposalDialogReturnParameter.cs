/*
 * Reply to opening the create-proposal dialog, pairing the OperationResultWeb with the proposal as
 * a string.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    public class OpenCreateProposalDialogReturnParameter : IReturnParameterBase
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

        public OpenCreateProposalDialogReturnParameter(){}

        /// <summary>
        /// Proposal defaults to null when only the result is passed, so a failure needs only the
        /// result.
        /// </summary>
        public OpenCreateProposalDialogReturnParameter(OperationResultWeb result, string proposal = null)
        {
            OperationResult = result;
            Proposal = proposal;
        }
    }
}
