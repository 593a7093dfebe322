/*
 * Holds the reply to loading an address: an OperationResultWeb describing the outcome, plus the
 * loaded CompanyItemWebDto.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.AddressServiceWeb
{
    public class LoadAddressReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public CompanyItemWebDto Address
        {
            get;
            set;
        }

        public LoadAddressReturnParameter(){}

        /// <summary>
        /// Passing only the result leaves Address null, which suits a reply that has no address to
        /// return.
        /// </summary>
        public LoadAddressReturnParameter(OperationResultWeb result, CompanyItemWebDto address = null)
        {
            OperationResult = result;
            Address = address;
        }
    }
}
