/*
 * Holds the outcome of selecting CRM objects: the selected CrmObject entries on success, or only
 * the base error state on failure.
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
    public class GetObjectsResult : CrmGatewayInvocationResult
    {
        [DataMember]
        public List<CrmObject> SelectedEntries { get; set; }

        /// <summary>
        /// Failure constructor; SelectedEntries is left null.
        /// </summary>
        public GetObjectsResult(
            bool noErrors,
            DateTime startTime,
            string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }

        /// <summary>
        /// Success constructor; HasErrors is false and ProcessingTime is counted from startTime.
        /// </summary>
        public GetObjectsResult(
            List<CrmObject> selectedEntries,
            DateTime startTime) : base(true, startTime)
        {
            this.SelectedEntries = selectedEntries;
        }

        /// <summary>
        /// Every property keeps its default value.
        /// </summary>
        public GetObjectsResult()
        {
        }

        /// <summary>
        /// Formats, for example, "12 entries selected"; SelectedEntries must be set whenever
        /// HasErrors is false.
        /// </summary>
        public override string ToString()
        {
            return this.HasErrors
                ? "Error: " + this.ErrorMessage
                : string.Format("{0} entries selected", this.SelectedEntries.Count);
        }
    }
}
