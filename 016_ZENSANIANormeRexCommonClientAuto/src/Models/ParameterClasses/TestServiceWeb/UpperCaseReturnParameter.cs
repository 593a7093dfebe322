/*
 * Test reply pairing the OperationResultWeb with a returned string.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.TestServiceWeb
{
    public class UpperCaseReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public string ReturnString
        {
            get;
            set;
        }
        public UpperCaseReturnParameter(){}

        /// <summary>
        /// ReturnString defaults to null when only the result is passed, so a failure reply needs
        /// only the result.
        /// </summary>
        public UpperCaseReturnParameter(OperationResultWeb result, string returnString = null)
        {
            OperationResult = result;
            ReturnString = returnString;
        }
    }
}
