/*
 * Empty request marker for project creation. It carries no input data.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProjectServiceWeb
{
    public class CreateProjectParameter : IParameterBase
    {
        public CreateProjectParameter(){}
    }
}
