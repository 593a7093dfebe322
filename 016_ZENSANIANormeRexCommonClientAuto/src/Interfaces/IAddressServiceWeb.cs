namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Interfaces
{
    using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.AddressServiceWeb;

    /// <summary>
    /// Interface for the WebService part of the ClientAutomationWebApi for the communication with the NormeRex client.
    /// </summary>
    public interface IAddressServiceWeb : IHostableService
    {
        /// <summary>
        /// Loads the address whose ID is given in the parameter.
        /// </summary>
        LoadAddressReturnParameter Load(LoadAddressParameter loadAddressParameter);

        /// <summary>
        /// Adds the given address, or updates it if it already exists, and returns the stored
        /// address.
        /// </summary>
        AddOrUpdateAddressReturnParameter AddOrUpdate(AddOrUpdateAddressParameter addOrUpdateAddressParameter);
    }
}
