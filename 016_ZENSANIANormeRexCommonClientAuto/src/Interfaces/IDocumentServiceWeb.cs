/*
 * Declares document calls keyed by DocumentType and DocumentId: loading in a chosen format, adding
 * or updating from a data string, and generating output in a chosen DocumentFormat.
 */
using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.DocumentServiceWeb;


namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Interfaces
{
    public interface IDocumentServiceWeb : IHostableService
    {
        LoadDocumentReturnParameter Load(LoadDocumentParameter loadDocumentParameter);

        AddOrUpdateDocumentReturnParameter AddOrUpdate(AddOrUpdateDocumentParameter addOrUpdateDocumentParameter);

        GenerateDocumentReturnParameter Generate(GenerateDocumentParameter generateDocumentParameter);
    }
}
