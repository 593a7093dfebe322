/*
 * Reply to an environment-information query. It pairs the OperationResultWeb with one
 * EnvironmentInformation object, held in the plural-named EnvironmentInformations property.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    public class GetEnvironmentInformationReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public EnvironmentInformation EnvironmentInformations
        {
            get;
            set;
        }

        public GetEnvironmentInformationReturnParameter() { }

        /// <summary>
        /// The information defaults to null, so a failed query can return just the result.
        /// </summary>
        public GetEnvironmentInformationReturnParameter(OperationResultWeb result, EnvironmentInformation environmentInformations = null)
        {
            OperationResult = result;
            EnvironmentInformations = environmentInformations;
        }
    }
}
