/*
 * Holds the outcome of selecting documents: the selected CrmDocument list on success, or only the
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
    public class GetDocumentsResult : CrmGatewayInvocationResult
    {
        [DataMember]
        public List<CrmDocument> SelectedDocuments { get; set; }

        /// <summary>
        /// Failure constructor; SelectedDocuments stays null.
        /// </summary>
        public GetDocumentsResult(
            bool noErrors,
            DateTime startTime,
            string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }

        /// <summary>
        /// Success constructor; the selectedEntries argument is stored in SelectedDocuments.
        /// </summary>
        public GetDocumentsResult(
            List<CrmDocument> selectedEntries,
            DateTime startTime) : base(true, startTime)
        {
            this.SelectedDocuments = selectedEntries;
        }

        /// <summary>
        /// Leaves all properties at their defaults.
        /// </summary>
        public GetDocumentsResult()
        {
        }

        /// <summary>
        /// Gives, for example, "7 documents selected"; a successful result must carry a non-null
        /// SelectedDocuments, because its Count is read.
        /// </summary>
        public override string ToString()
        {
            return this.HasErrors
                ? "Error: " + this.ErrorMessage
                : string.Format("{0} documents selected", this.SelectedDocuments.Count);
        }
    }
}
