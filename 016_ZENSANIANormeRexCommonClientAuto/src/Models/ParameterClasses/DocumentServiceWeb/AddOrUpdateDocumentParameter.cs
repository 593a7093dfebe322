/*
 * Carries one DocumentInfoWebDto as the payload of a document add-or-update request. Document is
 * null after the parameterless constructor.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.DocumentServiceWeb
{
    public class AddOrUpdateDocumentParameter : IParameterBase
    {
        public DocumentInfoWebDto Document
        {
            get;
            set;
        }

        public AddOrUpdateDocumentParameter(){}

        public AddOrUpdateDocumentParameter(DocumentInfoWebDto document)
        {
            Document = document;
        }
    }
}
