/*
 * Carries the documents for an upload call as a single enumerable sequence of CrmGatewayDocument
 * items.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses
{
    [System.Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class UploadDocumentsParameters
    {
        public IEnumerable<CrmGatewayDocument> Documents { get; set; }
    }
}
