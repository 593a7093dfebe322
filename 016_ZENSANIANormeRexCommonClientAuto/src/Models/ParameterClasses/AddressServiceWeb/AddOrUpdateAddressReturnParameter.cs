/*
 * Pairs an OperationResultWeb outcome with the resulting CompanyItemWebDto for an address
 * add-or-update reply.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.AddressServiceWeb
{
    public class AddOrUpdateAddressReturnParameter : IReturnParameterBase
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

        public AddOrUpdateAddressReturnParameter(){}

        /// <summary>
        /// Address defaults to null, so a failure reply can be built from the result alone, for
        /// example new AddOrUpdateAddressReturnParameter(failResult).
        /// </summary>
        public AddOrUpdateAddressReturnParameter(OperationResultWeb result, CompanyItemWebDto address = null)
        {
            OperationResult = result;
            Address = address;
        }
    }
}
