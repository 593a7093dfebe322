/*
 * Request and result for loading a user by UserId in a chosen DocumentFormat; the result holds
 * only an OperationResult, with no field for user data.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.UserServiceWeb
{
    public class LoadUserParameter
    {
        public string UserId { get; set; }

        /// <summary>
        /// The format of the document to load.
        /// </summary>
        public Enums.DocumentFormat DocumentFormat { get; set; }
    }

    public class LoadUserReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }
}
