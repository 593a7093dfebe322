/*
 * Carries one PersonItemWebDto as the payload of a person add-or-update request. Person is null
 * after the parameterless constructor.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.PersonServiceWeb
{
    public class AddOrUpdatePersonParameter : IParameterBase
    {
        public PersonItemWebDto Person
        {
            get;
            set;
        }

        public AddOrUpdatePersonParameter(){}

        public AddOrUpdatePersonParameter(PersonItemWebDto person)
        {
            Person = person;
        }
    }
}
