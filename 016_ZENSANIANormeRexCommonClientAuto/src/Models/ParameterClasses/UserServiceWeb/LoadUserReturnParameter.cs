namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.UserServiceWeb
{
    /// <summary>
    /// Response for loading a user, pairing the operation result with the user.
    /// </summary>
    public class LoadUserReturnParameter : IReturnParameterBase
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
        /// Gets or sets the user item if the LoadUserParameter refered to one
        /// </summary>
        public LBUserWebDto User
        {
            get;
            set;
        }

        public LoadUserReturnParameter() { }

        /// <summary>
        /// User defaults to null, so a caller must check OperationResult before using it.
        /// </summary>
        public LoadUserReturnParameter(OperationResultWeb result, LBUserWebDto user = null)
        {
            OperationResult = result;
            User = user;
        }
    }

}
