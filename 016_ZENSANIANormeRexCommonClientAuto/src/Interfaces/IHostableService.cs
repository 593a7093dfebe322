namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Interfaces
{
    /// <summary>
    /// Marks a service contract that a NormeRex client hosts for the Client Automation Web API.
    /// </summary>
    public interface IHostableService
    {
    }
}
