/*
 * Reply to a document add-or-update, pairing the OperationResultWeb with the resulting
 * DocumentInfoWebDto.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.DocumentServiceWeb
{
    public class AddOrUpdateDocumentReturnParameter : IReturnParameterBase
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

        public AddOrUpdateDocumentReturnParameter(){}

        /// <summary>
        /// Document defaults to null, so a failure reply can be built from the result alone.
        /// </summary>
        public AddOrUpdateDocumentReturnParameter(OperationResultWeb result, DocumentInfoWebDto document = null)
        {
            OperationResult = result;
            Document = document;
        }
    }
}
