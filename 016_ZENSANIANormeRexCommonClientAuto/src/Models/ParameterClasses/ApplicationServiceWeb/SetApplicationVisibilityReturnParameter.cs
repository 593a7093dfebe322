/*
 * Reply to a visibility change, pairing the OperationResultWeb with a CanSetVisibility flag.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums;

    public class SetApplicationVisibilityReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public bool CanSetVisibility
        {
            get;
            set;
        }

        public SetApplicationVisibilityReturnParameter() { }

        /// <summary>
        /// canSetVisibility defaults to false, so new
        /// SetApplicationVisibilityReturnParameter(result) reports that visibility could not be set
        /// unless true is passed.
        /// </summary>
        public SetApplicationVisibilityReturnParameter(OperationResultWeb result, bool canSetVisibility = false)
        {
            OperationResult = result;
            CanSetVisibility = canSetVisibility;
        }
    }
}
