/*
 * Reply to a proposal deletion: the OperationResultWeb, a nullable CouldDelete flag and a Reason
 * text.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    public class DeleteProposalReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }

        public bool? CouldDelete { get; set; }

        public string Reason { get; set; }

        public DeleteProposalReturnParameter() { }

        /// <summary>
        /// Both CouldDelete and Reason default to null, so new
        /// DeleteProposalReturnParameter(result) carries neither a yes/no answer nor a reason.
        /// </summary>
        public DeleteProposalReturnParameter(OperationResultWeb result, bool? couldDelete = null, string reason = null)
        {
            OperationResult = result;
            CouldDelete = couldDelete;
            Reason = reason;
        }
    }
}
