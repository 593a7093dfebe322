/*
 * Holds the outcome of adding CRM objects. Success carries the added CrmObject entries plus an
 * optional protocol; failure carries only the base error state.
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
    public class AddObjectsResults : CrmGatewayInvocationResult
    {
        [DataMember]
        public List<CrmObject> AddedEntries { get; set; }

        [DataMember]
        public CrmGatewayClientProtocol Protocol { get; set; }

        /// <summary>
        /// Failure constructor; AddedEntries and Protocol are left null.
        /// </summary>
        public AddObjectsResults(
            bool noErrors,
            System.DateTime startTime,
            string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }

        /// <summary>
        /// Success constructor; HasErrors is false, and Protocol is null when none is given.
        /// </summary>
        public AddObjectsResults(
            List<CrmObject> addedEntries,
            System.DateTime startTime,
            CrmGatewayClientProtocol protocol = null) : base(true, startTime)
        {
            this.AddedEntries = addedEntries;
            this.Protocol = protocol;
        }

        /// <summary>
        /// All properties keep their defaults, so HasErrors is false.
        /// </summary>
        public AddObjectsResults()
        {
        }

        /// <summary>
        /// Formats, for example, "5 entries added"; with HasErrors false it dereferences
        /// AddedEntries, which must then be non-null.
        /// </summary>
        public override string ToString()
        {
            return this.HasErrors
                ? "Error: " + this.ErrorMessage
                : string.Format("{0} entries added", this.AddedEntries.Count);
        }
    }
}
