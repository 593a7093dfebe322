/*
 * Reply to opening the create-project dialog, pairing the OperationResultWeb with the project as a
 * string.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProjectServiceWeb
{
    public class OpenCreateProjectDialogReturnParameter : IReturnParameterBase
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

        public OpenCreateProjectDialogReturnParameter(){}

        /// <summary>
        /// Project defaults to null when only the result is passed.
        /// </summary>
        public OpenCreateProjectDialogReturnParameter(OperationResultWeb result, string project = null)
        {
            OperationResult = result;
            Project = project;
        }
    }
}
