/*
 * Reply to a status query: the OperationResultWeb plus a StatusInformations object, whose only
 * field is IsRunning.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    public class GetStatusInformationReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public StatusInformations Infos
        {
            get;
            set;
        }

        public GetStatusInformationReturnParameter() { }

        /// <summary>
        /// Infos defaults to null, so a reply built from the result alone carries no status.
        /// </summary>
        public GetStatusInformationReturnParameter(OperationResultWeb result, StatusInformations infos = null)
        {
            OperationResult = result;
            Infos = infos;
        }
    }
}
