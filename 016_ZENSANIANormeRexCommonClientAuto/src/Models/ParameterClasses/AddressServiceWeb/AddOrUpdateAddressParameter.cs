/*
 * Carries one CompanyItemWebDto as the request payload for an address add-or-update call. The
 * parameterless constructor leaves Address null.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.AddressServiceWeb
{
    public class AddOrUpdateAddressParameter : IParameterBase
    {
        public CompanyItemWebDto Address
        {
            get;
            set;
        }

        public AddOrUpdateAddressParameter(){}

        public AddOrUpdateAddressParameter(CompanyItemWebDto address)
        {
            Address = address;
        }
    }
}
