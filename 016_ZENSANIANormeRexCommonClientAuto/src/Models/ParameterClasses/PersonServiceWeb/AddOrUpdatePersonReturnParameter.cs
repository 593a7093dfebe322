/*
 * Reply to a person add-or-update, pairing the OperationResultWeb with the resulting
 * PersonItemWebDto.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.PersonServiceWeb
{
    public class AddOrUpdatePersonReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public PersonItemWebDto Person
        {
            get;
            set;
        }

        public AddOrUpdatePersonReturnParameter(){}

        /// <summary>
        /// Person defaults to null, so a failure reply needs only the result.
        /// </summary>
        public AddOrUpdatePersonReturnParameter(OperationResultWeb result, PersonItemWebDto person = null)
        {
            OperationResult = result;
            Person = person;
        }
    }
}
