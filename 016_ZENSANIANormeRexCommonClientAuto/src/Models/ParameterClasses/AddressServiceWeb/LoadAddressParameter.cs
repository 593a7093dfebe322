namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.AddressServiceWeb
{
    using System;

    /// <summary>
    /// The parameter 
    /// </summary>
    public class LoadAddressParameter : IParameterBase
    {
        /// <summary>
        /// Gets or sets the ID of the Address
        /// </summary>
        public Guid AddressId { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization. It leaves AddressId as Guid.Empty.
        /// </summary>
        public LoadAddressParameter(){}

        public LoadAddressParameter(Guid addressId)
        {
            this.AddressId = addressId;
        }
    }
}
