namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.PersonServiceWeb
{
    using System;

    /// <summary>
    /// The parameter 
    /// </summary>
    public class LoadPersonParameter : IParameterBase
    {
        /// <summary>
        /// Gets or sets the ID of the Person
        /// </summary>
        public Guid PersonId { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization. It leaves PersonId as Guid.Empty.
        /// </summary>
        public LoadPersonParameter(){}

        public LoadPersonParameter(Guid personId)
        {
            this.PersonId = personId;
        }
    }
}
