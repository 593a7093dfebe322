/*
 * Holds the outcome of updating CRM objects: the updated entries plus an optional protocol on
 * success, or only the inherited error flag and message on failure.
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
    public class UpdateObjectsResults : CrmGatewayInvocationResult
    {
        [DataMember]
        public CrmGatewayClientProtocol Protocol { get; set; }

        [DataMember]
        public List<CrmObject> UpdatedEntries { get; set; }

        /// <summary>
        /// Failure constructor; UpdatedEntries and Protocol are left null.
        /// </summary>
        public UpdateObjectsResults(
            bool noErrors,
            System.DateTime startTime,
            string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }

        /// <summary>
        /// Success constructor; HasErrors is false and Protocol is null unless one is given.
        /// </summary>
        public UpdateObjectsResults(
            List<CrmObject> updatedEntries,
            System.DateTime startTime,
            CrmGatewayClientProtocol protocol = null) : base(true, startTime)
        {
            this.UpdatedEntries = updatedEntries;
            this.Protocol = protocol;
        }

        /// <summary>
        /// All properties keep their defaults.
        /// </summary>
        public UpdateObjectsResults()
        {
        }

        /// <summary>
        /// Formats, for example, "9 entries updated"; UpdatedEntries must be non-null on success,
        /// because its Count is read.
        /// </summary>
        public override string ToString()
        {
            return this.HasErrors
                ? "Error: " + this.ErrorMessage
                : string.Format("{0} entries updated", this.UpdatedEntries.Count);
        }
    }
}
