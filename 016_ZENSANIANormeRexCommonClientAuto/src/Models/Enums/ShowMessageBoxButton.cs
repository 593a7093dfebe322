/*
 * YesNoCancel is pinned at 3, which skips 2, and YesNo follows as 4.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums
{
    public enum ShowMessageBoxButton
    {
        OK,
        OKCancel,
        YesNoCancel = 3,
        YesNo
    }
}
