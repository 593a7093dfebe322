/*
 * Carries the input for a change-processing call: CRM objects, CRM documents and a
 * CrmDataUpdateProperties settings object.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses
{
    [System.Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class ProcessChangesParameters
    {
        [DataMember]
        public List<CrmObject> Components { get; set; }

        [DataMember]
        public List<CrmDocument> Documents { get; set; }

        [DataMember]
        public CrmDataUpdateProperties Properties { get; set; }

        /// <summary>
        /// Leaves all three properties null, so the caller must assign them.
        /// </summary>
        public ProcessChangesParameters()
        {
        }
    }
}
