/*
 * Holds the outcome of adding documents through a gateway. On success it carries the added
 * CrmDocument list and an optional CrmGatewayClientProtocol; on failure it carries only the base
 * error flag and message.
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
    public class AddDocumentsResults : CrmGatewayInvocationResult
    {
        [DataMember]
        public List<CrmDocument> AddedDocuments { get; set; }

        [DataMember]
        public CrmGatewayClientProtocol Protocol { get; set; }

        /// <summary>
        /// Failure constructor: the base keeps errorMessage only when noErrors is false, and
        /// AddedDocuments and Protocol stay null.
        /// </summary>
        public AddDocumentsResults(
            bool noErrors,
            System.DateTime startTime,
            string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }

        /// <summary>
        /// Success constructor; Protocol stays null when no protocol is passed.
        /// </summary>
        public AddDocumentsResults(
            List<CrmDocument> addedDocuments,
            System.DateTime startTime,
            CrmGatewayClientProtocol protocol = null) : base(true, startTime)
        {
            this.AddedDocuments = addedDocuments;
            this.Protocol = protocol;
        }

        /// <summary>
        /// Leaves HasErrors false and ProcessingTime 0.
        /// </summary>
        public AddDocumentsResults()
        {
        }

        /// <summary>
        /// Gives, for example, "3 documents added" or "Error: timeout"; the success branch reads
        /// AddedDocuments.Count, so the list must be set whenever HasErrors is false.
        /// </summary>
        public override string ToString()
        {
            return this.HasErrors
                ? "Error: " + this.ErrorMessage
                : string.Format("{0} documents added", this.AddedDocuments.Count);
        }
    }
}
