/*
 * Reply to a bring-to-front call, carrying only the OperationResultWeb. The parameterless
 * constructor leaves OperationResult null until it is set.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    public class BringToFrontReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public BringToFrontReturnParameter() { }

        public BringToFrontReturnParameter(OperationResultWeb result)
        {
            OperationResult = result;
        }
    }
}
