/*
 * Severity of a protocol entry; the protocol list tests only Error and Warning.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.Models
{
    [IsScriptRelevant()]
    public enum CrmGatewayClientProtocolEntryType
    {
        Info,
        Warning,
        Error,
        Debug
    }
}
