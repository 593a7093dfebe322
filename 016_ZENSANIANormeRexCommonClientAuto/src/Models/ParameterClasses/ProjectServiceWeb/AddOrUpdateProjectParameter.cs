/*
 * Carries one ProjectWebDto as the payload of a project add-or-update request. Project is null
 * after the parameterless constructor.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProjectServiceWeb
{
    public class AddOrUpdateProjectParameter : IParameterBase
    {
        public ProjectWebDto Project
        {
            get;
            set;
        }

        public AddOrUpdateProjectParameter(){}

        public AddOrUpdateProjectParameter(ProjectWebDto project)
        {
            Project = project;
        }
    }
}
