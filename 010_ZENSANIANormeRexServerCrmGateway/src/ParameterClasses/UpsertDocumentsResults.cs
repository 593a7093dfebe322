/*
 * Result of upserting documents, which extends the shared invocation result with lists of added
 * and updated documents and a protocol. One constructor passes a no-errors flag and an optional
 * error message to the base; the other records the two lists and the protocol.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway;
using ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.Models;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses
{
    
    [IsScriptRelevant]
    [DataContract()]
    [Serializable()]
    public class UpsertDocumentsResults: CrmGatewayInvocationResult
    {
        [DataMember()]
        public List<CrmDocument> AddedDocuments { get; set; }

        [DataMember()]
        public CrmGatewayClientProtocol Protocol { get; set; }

        [DataMember()]
        public List<CrmDocument> UpdatedDocuments { get; set; }

        public UpsertDocumentsResults(bool noErrors, DateTime startTime, string errorMessage = null) : base(noErrors, startTime, errorMessage) { }

        /// <summary>
        /// Passes true as the base's no-errors flag.
        /// </summary>
        public UpsertDocumentsResults(List<CrmDocument> addedDocuments, List<CrmDocument> updatedDocuments, DateTime startTime, CrmGatewayClientProtocol protocol = null) : base(true, startTime)
        {
            AddedDocuments = addedDocuments;
            UpdatedDocuments = updatedDocuments;
            Protocol = protocol;
        }

        /// <summary>
        /// Leaves both lists and the protocol null.
        /// </summary>
        public UpsertDocumentsResults() { }

        public override string ToString()
        {
            // Only updated documents are counted, so 2 added and 3 updated gives "3 documents
            // updated".
            if (!HasErrors)
                return String.Format("{0} documents updated", UpdatedDocuments.Count);
            else
                return "Error: " + ErrorMessage;
        }
    }
}
