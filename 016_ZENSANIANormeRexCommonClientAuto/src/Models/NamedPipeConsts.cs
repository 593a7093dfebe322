/*
 * Pipe name for the general channel, distinct from ClientAutomationWebApiNamedPipeConsts.PipeName.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
    public static class NamedPipeConsts
    {
        public const string PipeName = "NormeRex.NamedPipe.CommunicationChannel";
    }
}
