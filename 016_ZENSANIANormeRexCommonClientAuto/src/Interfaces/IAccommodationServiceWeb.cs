namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Interfaces
{
    using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.AccommodationServiceWeb;

    /// <summary>
    /// Service to execute scripts
    /// </summary>
    public interface IAccommodationServiceWeb : IHostableService
    {
        /// <summary>
        /// Executes a script.
        /// </summary>
        /// <param name="executeScriptParameter">Parameter that holds all data that is needed to execute a script</param>
        /// <returns>The result of the script; return value of the script</returns>
        ExecuteScriptReturnParameter ExecuteCustomerScript(ExecuteScriptParameter executeScriptParameter);
    }
}
