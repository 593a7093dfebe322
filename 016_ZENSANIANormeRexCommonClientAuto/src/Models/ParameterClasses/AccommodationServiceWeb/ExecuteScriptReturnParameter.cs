namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.AccommodationServiceWeb
{
    /// <summary>
    /// Return parameter of <see cref="ExecuteScriptParameter"/>
    /// </summary>
    public class ExecuteScriptReturnParameter : IReturnParameterBase
    {
        /// <summary>
        /// Gets or sets the operation result
        /// </summary>
        public OperationResultWeb OperationResult { get; set; }

        /// <summary>
        /// Gets or sets a return value of a script
        /// </summary>
        public string ScriptResult { get; set; }

        /// <summary>
        /// default constructor
        /// </summary>
        public ExecuteScriptReturnParameter() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecuteScriptReturnParameter"/> class.
        /// </summary>
        public ExecuteScriptReturnParameter(OperationResultWeb result, string scriptResult = null)
        {
            // ScriptResult is the script's return value as text. It defaults to null when not
            // passed, so check OperationResult first.
            OperationResult = result;
            ScriptResult = scriptResult;
        }
    }
}
