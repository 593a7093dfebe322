/*
 * Reply to a project deletion: the OperationResultWeb, a nullable CouldDelete flag and a Reason
 * text.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProjectServiceWeb
{
    public class DeleteProjectReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }

        public bool? CouldDelete { get; set; }

        public string Reason { get; set; }

        public DeleteProjectReturnParameter() { }

        /// <summary>
        /// Both CouldDelete and Reason default to null, so new DeleteProjectReturnParameter(result)
        /// carries neither a yes/no answer nor a reason.
        /// </summary>
        public DeleteProjectReturnParameter(OperationResultWeb result, bool? couldDelete = null, string reason = null)
        {
            OperationResult = result;
            CouldDelete = couldDelete;
            Reason = reason;
        }
    }
}
