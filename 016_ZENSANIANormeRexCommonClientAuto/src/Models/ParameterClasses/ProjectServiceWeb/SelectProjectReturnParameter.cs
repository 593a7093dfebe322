/*
 * Reply to a project selection, pairing the OperationResultWeb with the selected project as a
 * string.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProjectServiceWeb
{
    public class SelectProjectReturnParameter : IReturnParameterBase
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

        public SelectProjectReturnParameter(){}

        /// <summary>
        /// Project defaults to null when only the result is passed.
        /// </summary>
        public SelectProjectReturnParameter(OperationResultWeb result, string project = null)
        {
            OperationResult = result;
            Project = project;
        }
    }
}
