/*
 * Reply to a document load, pairing the OperationResultWeb with the loaded DocumentInfoWebDto.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.DocumentServiceWeb
{
    public class LoadDocumentReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public DocumentInfoWebDto Document
        {
            get;
            set;
        }

        public LoadDocumentReturnParameter(){}

        /// <summary>
        /// Document stays null when only the result is given, which suits a reply with no document
        /// to return.
        /// </summary>
        public LoadDocumentReturnParameter(OperationResultWeb result, DocumentInfoWebDto document = null)
        {
            OperationResult = result;
            Document = document;
        }
    }
}
