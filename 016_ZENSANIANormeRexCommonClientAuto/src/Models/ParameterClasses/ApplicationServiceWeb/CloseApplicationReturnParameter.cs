/*
 * Reply to a close request, pairing the OperationResultWeb with a CanClose flag.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    public class CloseApplicationReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public bool CanClose
        {
            get;
            set;
        }

        public CloseApplicationReturnParameter() { }

        /// <summary>
        /// CanClose defaults to false, so a reply built from the result alone reports that closing
        /// is not possible.
        /// </summary>
        public CloseApplicationReturnParameter(OperationResultWeb result, bool canClose = false)
        {
            OperationResult = result;
            CanClose = canClose;
        }
    }
}
