/*
 * Lets code read OperationResult from any result without knowing its concrete type.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses
{
    public interface IReturnParameterBase
    {
        OperationResultWeb OperationResult { get; set; }
    }
}
