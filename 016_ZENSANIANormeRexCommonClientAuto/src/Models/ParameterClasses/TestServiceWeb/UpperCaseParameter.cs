/*
 * Test request carrying one input string. It has only the implicit parameterless constructor, so
 * InputString starts null.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.TestServiceWeb
{
    public class UpperCaseParameter : IParameterBase
    {
        public string InputString
        {
            get;
            set;
        }
    }
}
