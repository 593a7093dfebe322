/*
 * Reply to a project load: the OperationResultWeb plus the loaded ProjectWebDto.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProjectServiceWeb
{
    public class LoadProjectReturnParameter : IReturnParameterBase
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

        public LoadProjectReturnParameter(){}

        /// <summary>
        /// Project defaults to null when only the result is passed.
        /// </summary>
        public LoadProjectReturnParameter(OperationResultWeb result, ProjectWebDto project = null)
        {
            OperationResult = result;
            Project = project;
        }
    }
}
