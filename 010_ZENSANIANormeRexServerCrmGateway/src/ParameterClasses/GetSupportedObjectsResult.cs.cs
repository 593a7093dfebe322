/*
 * Lists the object classes a gateway supports. On success the result carries
 * CrmGatewayClassDefinition items, each pairing a class name with an external class name and a
 * primary id key; on failure it carries only the base error state.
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
    public class GetSupportedObjectsResult : CrmGatewayInvocationResult
    {
        [DataMember]
        public List<CrmGatewayClassDefinition> SupportedObjects { get; set; }

        /// <summary>
        /// Failure constructor; SupportedObjects stays null.
        /// </summary>
        public GetSupportedObjectsResult(
            bool noErrors,
            DateTime startTime,
            string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }

        /// <summary>
        /// Success constructor; stores the definitions with HasErrors false.
        /// </summary>
        public GetSupportedObjectsResult(
            List<CrmGatewayClassDefinition> supportedObjects,
            DateTime startTime) : base(true, startTime)
        {
            this.SupportedObjects = supportedObjects;
        }

        /// <summary>
        /// Leaves every property at its default.
        /// </summary>
        public GetSupportedObjectsResult()
        {
        }

        /// <summary>
        /// Gives, for example, "8 supported objects"; the list must be non-null on success, since
        /// its Count is read.
        /// </summary>
        public override string ToString()
        {
            return this.HasErrors
                ? "Error: " + this.ErrorMessage
                : string.Format("{0} supported objects", this.SupportedObjects.Count);
        }
    }

    /// <summary>
    /// Describes one supported class by ClassName, ExternalClassName and PrimaryIdKey.
    /// </summary>
    [Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class CrmGatewayClassDefinition
    {
        [DataMember]
        public string ClassName { get; set; }

        [DataMember]
        public string ExternalClassName { get; set; }

        [DataMember]
        public string PrimaryIdKey { get; set; }

        /// <summary>
        /// Sets only ClassName; ExternalClassName and PrimaryIdKey stay null until they are
        /// assigned.
        /// </summary>
        public CrmGatewayClassDefinition(string className)
        {
            this.ClassName = className;
        }

        /// <summary>
        /// Leaves all three names null.
        /// </summary>
        public CrmGatewayClassDefinition()
        {
        }
    }
}
