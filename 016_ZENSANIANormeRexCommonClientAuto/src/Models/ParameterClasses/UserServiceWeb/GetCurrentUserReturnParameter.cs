namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.UserServiceWeb
{
    /// <summary>
    /// Response that returns the user currently active in the client, together with the operation
    /// result.
    /// </summary>
    public class GetCurrentUserReturnParameter : IReturnParameterBase
    {
        /// <summary>
        /// Gets or sets the operation result containing information about the result of the operation
        /// </summary>
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the current user item
        /// </summary>
        public LBUserWebDto User
        {
            get;
            set;
        }

        public GetCurrentUserReturnParameter() { }

        /// <summary>
        /// User defaults to null when not passed.
        /// </summary>
        public GetCurrentUserReturnParameter(OperationResultWeb result, LBUserWebDto user = null)
        {
            OperationResult = result;
            User = user;
        }
    }

}
