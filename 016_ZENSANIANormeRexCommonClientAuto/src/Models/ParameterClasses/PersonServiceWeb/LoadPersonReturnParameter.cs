/*
 * Reply to a person load: the OperationResultWeb plus the loaded PersonItemWebDto.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.PersonServiceWeb
{
    public class LoadPersonReturnParameter : IReturnParameterBase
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

        public LoadPersonReturnParameter(){}

        /// <summary>
        /// Person defaults to null when only the result is passed.
        /// </summary>
        public LoadPersonReturnParameter(OperationResultWeb result, PersonItemWebDto person = null)
        {
            OperationResult = result;
            Person = person;
        }
    }
}
