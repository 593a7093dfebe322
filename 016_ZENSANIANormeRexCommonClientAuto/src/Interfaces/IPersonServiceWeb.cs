/*
 * Declares person calls: loading a person by database ID in a chosen DocumentFormat, and adding or
 * updating one from an XML string.
 */
using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.PersonServiceWeb;


namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Interfaces
{
    public interface IPersonServiceWeb : IHostableService
    {
        LoadPersonReturnParameter Load(LoadPersonParameter loadPersonParameter);

        AddOrUpdatePersonReturnParameter AddOrUpdate(AddOrUpdatePersonParameter addOrUpdatePersonParameter);
    }
}
