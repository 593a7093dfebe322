/*
 * Reply to a document generation request. It pairs the OperationResultWeb with the generated
 * document as a string rather than a DTO.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.DocumentServiceWeb
{
    public class GenerateDocumentReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public string Document
        {
            get;
            set;
        }

        public GenerateDocumentReturnParameter(){}

        /// <summary>
        /// Document defaults to null when only the result is passed.
        /// </summary>
        public GenerateDocumentReturnParameter(OperationResultWeb result, string document = null)
        {
            OperationResult = result;
            Document = document;
        }
    }
}
