/*
 * Yes is pinned at 6, and No follows as 7.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums
{
    public enum ShowMessageBoxResult
    {
        None,
        OK,
        Cancel,
        Yes = 6,
        No
    }
}
