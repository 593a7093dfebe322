/*
 * Request and result for the test service's UpperCase call; the result pairs ConvertedString with
 * an OperationResult.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.TestServiceWeb
{
    public class UpperCaseParameter
    {
        public string StringToConvert { get; set; }
    }

    public class UpperCaseReturnParameter : IReturnParameterBase
    {
        public string ConvertedString { get; set; }

        public OperationResultWeb OperationResult { get; set; }
    }
}
