/*
 * Reply to project creation. It pairs the OperationResultWeb with the created project as a string,
 * not a ProjectWebDto.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProjectServiceWeb
{
    public class CreateProjectReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public string Project
        {
            get;
            set;
        }

        public CreateProjectReturnParameter(){}

        /// <summary>
        /// Project defaults to null when only the result is passed.
        /// </summary>
        public CreateProjectReturnParameter(OperationResultWeb result, string project = null)
        {
            OperationResult = result;
            Project = project;
        }
    }
}
