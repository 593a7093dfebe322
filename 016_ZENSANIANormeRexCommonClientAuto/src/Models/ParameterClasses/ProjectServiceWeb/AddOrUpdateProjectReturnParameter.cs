/*
 * Reply to a project add-or-update, pairing the OperationResultWeb with the resulting
 * ProjectWebDto.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProjectServiceWeb
{
    public class AddOrUpdateProjectReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public ProjectWebDto Project
        {
            get;
            set;
        }

        public AddOrUpdateProjectReturnParameter(){}

        /// <summary>
        /// Project defaults to null, so a failure reply needs only the result.
        /// </summary>
        public AddOrUpdateProjectReturnParameter(OperationResultWeb result, ProjectWebDto project = null)
        {
            OperationResult = result;
            Project = project;
        }
    }
}
