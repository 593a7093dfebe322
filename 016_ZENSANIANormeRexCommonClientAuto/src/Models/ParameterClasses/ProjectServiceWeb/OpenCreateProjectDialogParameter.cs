/*
 * Empty request marker for opening the create-project dialog. It carries no data.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProjectServiceWeb
{
    public class OpenCreateProjectDialogParameter : IParameterBase
    {
        public OpenCreateProjectDialogParameter(){}
    }
}
