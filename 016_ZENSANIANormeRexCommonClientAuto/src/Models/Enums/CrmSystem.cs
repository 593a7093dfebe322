/*
 * Explicit values start at 1, so a default 0 names no system; CustomCrm is 500.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums
{
    public enum CrmSystem : int
    {
        MicrosoftDynamics = 1,
        Salesforce = 2,
        SapCrm = 3,
        MicrosoftGraph = 4,
        CustomCrm = 500
    }
}
