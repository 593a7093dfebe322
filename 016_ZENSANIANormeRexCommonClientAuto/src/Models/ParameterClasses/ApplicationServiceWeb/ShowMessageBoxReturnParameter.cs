/*
 * Reply to a message-box request, pairing the OperationResultWeb with a ShowMessageBoxResult.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums;

    public class ShowMessageBoxReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public ShowMessageBoxResult MessageBoxResult
        {
            get;
            set;
        }

        public ShowMessageBoxReturnParameter() { }

        /// <summary>
        /// MessageBoxResult defaults to ShowMessageBoxResult.None, so a reply built from the result
        /// alone carries no button choice.
        /// </summary>
        public ShowMessageBoxReturnParameter(OperationResultWeb result, ShowMessageBoxResult messageBoxResult = ShowMessageBoxResult.None)
        {
            OperationResult = result;
            MessageBoxResult = messageBoxResult;
        }
    }
}
