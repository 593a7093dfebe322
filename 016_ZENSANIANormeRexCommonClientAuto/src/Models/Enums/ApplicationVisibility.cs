/*
 * Two visibility states; Hidden is 0 and so is the default value.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums
{
    public enum ApplicationVisibility
    {
        Hidden,
        Shown
    }
}
