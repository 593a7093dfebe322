namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.AccommodationServiceWeb
{
    using System;

    /// <summary>
    /// The parameter class to execute a new script
    /// </summary>
    public class ExecuteScriptParameter : IParameterBase
    {
        /// <summary>
        /// Gets or sets the name of the script which should be loaded
        /// </summary>
        public string ScriptName { get; set; }

        /// <summary>
        /// Gets or sets the ID of the script which should be loaded
        /// </summary>
        public Guid ScriptId { get; set; }

        /// <summary>
        /// default constructor
        /// </summary>
        public ExecuteScriptParameter() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecuteScriptParameter"/> class and loads a script with the given name
        /// </summary>
        /// <param name="scriptName">The name of the script to be loaded</param>
        public ExecuteScriptParameter(string scriptName)
        {
            // Only the name is set here, so ScriptId stays Guid.Empty.
            this.ScriptName = scriptName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecuteScriptParameter"/> class and loads a script with the given ID
        /// </summary>
        /// <param name="scriptId">The ID of the script to be loaded</param>
        public ExecuteScriptParameter(Guid scriptId)
        {
            // Only the ID is set here, so ScriptName stays null.
            this.ScriptId = scriptId;
        }
    }
}
