/*
 * Empty request marker for a bring-to-front call. It carries no data.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    public class BringToFrontParameter : IParameterBase
    {
        public BringToFrontParameter() { }
    }
}
