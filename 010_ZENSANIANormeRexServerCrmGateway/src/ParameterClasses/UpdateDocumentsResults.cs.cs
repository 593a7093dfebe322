/*
 * Holds the outcome of updating documents: the updated CrmDocument list plus an optional
 * CrmGatewayClientProtocol on success, or only the base error state on failure.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway;
using ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.Models;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses
{
    [System.Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class UpdateDocumentsResults : CrmGatewayInvocationResult
    {
        [DataMember]
        public CrmGatewayClientProtocol Protocol { get; set; }

        [DataMember]
        public List<CrmDocument> UpdatedDocuments { get; set; }

        /// <summary>
        /// Failure constructor; UpdatedDocuments and Protocol stay null.
        /// </summary>
        public UpdateDocumentsResults(
            bool noErrors,
            System.DateTime startTime,
            string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }

        /// <summary>
        /// Success constructor; Protocol defaults to null when it is omitted.
        /// </summary>
        public UpdateDocumentsResults(
            List<CrmDocument> updatedDocuments,
            System.DateTime startTime,
            CrmGatewayClientProtocol protocol = null) : base(true, startTime)
        {
            this.UpdatedDocuments = updatedDocuments;
            this.Protocol = protocol;
        }

        /// <summary>
        /// Leaves every property at its default.
        /// </summary>
        public UpdateDocumentsResults()
        {
        }

        /// <summary>
        /// Gives, for example, "3 documents updated"; whenever HasErrors is false, UpdatedDocuments
        /// must be set, because its Count is read.
        /// </summary>
        public override string ToString()
        {
            return this.HasErrors
                ? "Error: " + this.ErrorMessage
                : string.Format("{0} documents updated", this.UpdatedDocuments.Count);
        }
    }
}
