/*
 * Declares the CRM gateway calls that import or export one document, picked by DocumentType and
 * DocumentId, against a chosen CrmSystem.
 */
using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.CrmGatewayServiceWeb;


namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Interfaces
{
    public interface ICrmGatewayServiceWeb : IHostableService
    {
        ImportCrmDataResultParameters ImportData(ImportCrmDataParameters importCrmDataParameters);

        ExportCrmDataResultParameters ExportData(ExportCrmDataParameters exportCrmDataParameters);
    }
}
