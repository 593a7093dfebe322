/*
 * Holds the child objects returned for a relationship query: a CrmObject list on success, or only
 * the base error flag and message on failure.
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
    public class GetChildRelationshipsResult : CrmGatewayInvocationResult
    {
        [DataMember]
        public List<CrmObject> Children { get; set; }

        /// <summary>
        /// Failure constructor; Children stays null.
        /// </summary>
        public GetChildRelationshipsResult(
            bool noErrors,
            DateTime startTime,
            string errorMessage = null) : base(
            noErrors,
            startTime,
            errorMessage)
        {
        }

        /// <summary>
        /// Success constructor; stores the children and sets HasErrors to false.
        /// </summary>
        public GetChildRelationshipsResult(
            List<CrmObject> children,
            DateTime startTime) : base(true, startTime)
        {
            this.Children = children;
        }

        /// <summary>
        /// Leaves all properties at their defaults, with HasErrors false.
        /// </summary>
        public GetChildRelationshipsResult()
        {
        }

        /// <summary>
        /// Gives, for example, "6 Items"; when HasErrors is false the Children list must be
        /// non-null, since its Count is read.
        /// </summary>
        public override string ToString()
        {
            return this.HasErrors
                ? "Error: " + this.ErrorMessage
                : string.Format("{0} Items", this.Children.Count);
        }
    }
}
