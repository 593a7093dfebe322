/*
 * Declares one test call: UpperCase takes StringToConvert and answers with ConvertedString plus an
 * OperationResult.
 */
using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.TestServiceWeb;


namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Interfaces
{
    public interface ITestServiceWeb : IHostableService
    {
        UpperCaseReturnParameter UpperCase(UpperCaseParameter upperCaseParameter);
    }
}
