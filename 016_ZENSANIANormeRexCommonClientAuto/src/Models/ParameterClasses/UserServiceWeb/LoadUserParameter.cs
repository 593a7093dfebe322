namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.UserServiceWeb
{
    using System;

    /// <summary>
    /// Request to load a single user by its ID.
    /// </summary>
    public class LoadUserParameter : IParameterBase
    {
        /// <summary>
        /// Gets or sets the ID of the user
        /// </summary>
        public Guid UserId { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization. It leaves UserId as Guid.Empty.
        /// </summary>
        public LoadUserParameter() { }

        public LoadUserParameter(Guid userId)
        {
            this.UserId = userId;
        }
    }
}
