/*
 * Holds the outcome of deleting documents: the deleted CrmDocument list on success, or only the
 * base error flag and message on failure.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses
{
    [Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class DeleteDocumentsResult : CrmGatewayInvocationResult
    {
        [DataMember]
        public List<CrmDocument> DeletedDocuments { get; set; }

        /// <summary>
        /// Failure constructor; DeletedDocuments stays null.
        /// </summary>
        public DeleteDocumentsResult(
            bool noErrors,
            DateTime startTime,
            string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }

        /// <summary>
        /// Success constructor: HasErrors is false and ProcessingTime is measured from startTime.
        /// </summary>
        public DeleteDocumentsResult(
            List<CrmDocument> deletedDocuments,
            DateTime startTime) : base(true, startTime)
        {
            this.DeletedDocuments = deletedDocuments;
        }

        /// <summary>
        /// Parameterless form; every property keeps its default.
        /// </summary>
        public DeleteDocumentsResult()
        {
        }

        /// <summary>
        /// Gives, for example, "2 documents deleted"; on success DeletedDocuments must not be null,
        /// since its Count is read.
        /// </summary>
        public override string ToString()
        {
            return this.HasErrors
                ? "Error: " + this.ErrorMessage
                : string.Format("{0} documents deleted", this.DeletedDocuments.Count);
        }
    }
}
