/*
 * Holds the outcome of deleting CRM objects: the removed CrmObject entries on success, or only the
 * inherited error state on failure.
 */
using ZENSANIA.NormeRex.Common.DataTransferObjects;
using ZENSANIA.NormeRex.Common.DataTransferObjects.CrmGateway;
using ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.NormeRex.Server.CrmGateway.CrmGatewayCommonTypes.ParameterClasses
{
    [Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class DeleteObjectsResult : CrmGatewayInvocationResult
    {
        [DataMember]
        public List<CrmObject> DeletedEntries { get; set; }

        /// <summary>
        /// Failure constructor; DeletedEntries remains null.
        /// </summary>
        public DeleteObjectsResult(
            bool noErrors,
            DateTime startTime,
            string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }

        /// <summary>
        /// Success constructor; HasErrors ends up false and ProcessingTime is counted from
        /// startTime.
        /// </summary>
        public DeleteObjectsResult(
            List<CrmObject> deletedEntries,
            DateTime startTime) : base(true, startTime)
        {
            this.DeletedEntries = deletedEntries;
        }

        /// <summary>
        /// Leaves every property at its default value.
        /// </summary>
        public DeleteObjectsResult()
        {
        }

        /// <summary>
        /// Formats, for example, "4 entries deleted"; the success branch needs DeletedEntries to be
        /// set, because it reads Count.
        /// </summary>
        public override string ToString()
        {
            return this.HasErrors
                ? "Error: " + this.ErrorMessage
                : string.Format("{0} entries deleted", this.DeletedEntries.Count);
        }
    }
}
