/*
 * Aliases share values (Hand, Stop and Error are all 16), so a value turns back into only one of
 * its names.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums
{
    public enum ShowMessageBoxImage
    {
        None = 0,
        Hand = 16,
        Stop = 16,
        Error = 16,
        Question = 32,
        Exclamation = 48,
        Warning = 48,
        Asterisk = 64,
        Information = 64
    }
}
