namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses
{
    /// <summary>
    /// Shared by requests so a host can treat every parameter class alike.
    /// </summary>
    public interface IParameterBase
    {
    }
}
