/*
 * Holds the operation failure kinds, with NoError as 0, and the named pipe name for the client
 * automation web API channel.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
    public enum OperationFailType
    {
        NoError = 0,
        NotLoggedIn = 1,
        TokenInvalid = 2,
        ExceptionOnServer = 3
    }

    public static class ClientAutomationWebApiNamedPipeConsts
    {
        public const string PipeName = "NormeRex.ClientAutomationWebApi.NamedPipe.CommunicationChannel";
    }
}
