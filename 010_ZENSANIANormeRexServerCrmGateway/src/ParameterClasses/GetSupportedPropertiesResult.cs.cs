/*
 * Describes the schema of one gateway class. The result pairs a list of CrmGatewayClassProperty
 * entries with a list of CrmGatewayChildRelationship entries; on failure it carries only the base
 * error state. Each property records its name, external name and type, whether it can be created,
 * updated or set to null, and its maximum length; each relationship names a child class and a key
 * field.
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
    public class GetSupportedPropertiesResult : CrmGatewayInvocationResult
    {
        [DataMember]
        public List<CrmGatewayChildRelationship> ChildRelationships { get; set; }

        [DataMember]
        public List<CrmGatewayClassProperty> SupportedProperties { get; set; }


        /// <summary>
        /// Failure constructor; both lists stay null.
        /// </summary>
        public GetSupportedPropertiesResult(bool noErrors, DateTime startTime, string errorMessage = null) : base(noErrors, startTime, errorMessage)
        {
        }

        /// <summary>
        /// Takes the properties first and the relationships second, which is the reverse of the
        /// order the properties are declared in.
        /// </summary>
        public GetSupportedPropertiesResult(List<CrmGatewayClassProperty> supportedProperties, List<CrmGatewayChildRelationship> childRelationships, DateTime startTime) : base(true, startTime)
        {
            SupportedProperties = supportedProperties;
            ChildRelationships = childRelationships;
        }

        /// <summary>
        /// Leaves both lists null and HasErrors false.
        /// </summary>
        public GetSupportedPropertiesResult()
        {
        }

        public override string ToString()
        {
            // Gives, for example, "5 supported properties and 2 child relationships"; on success
            // both lists must be non-null, because both Count values are read.
            return HasErrors ? $"Error: {ErrorMessage}" : $"{SupportedProperties.Count} supported properties and {ChildRelationships.Count} child relationships";
        }
    }

    /// <summary>
    /// One property of a gateway class; every field except PropertyName starts out null.
    /// </summary>
    [Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class CrmGatewayClassProperty
    {
        [DataMember]
        public string ExternalPropertyName { get; set; }

        [DataMember]
        public string ExternalTypeName { get; set; }

        /// <summary>
        /// These flags are nullable bool, so an unset value (null) is kept apart from an explicit
        /// false.
        /// </summary>
        [DataMember]
        public bool? IsCreateable { get; set; }

        [DataMember]
        public bool? IsNullable { get; set; }

        [DataMember]
        public bool? IsUpdateable { get; set; }

        /// <summary>
        /// Null here means no maximum length was given, which is distinct from 0.
        /// </summary>
        [DataMember]
        public int? MaxLength { get; set; }

        [DataMember]
        public string PropertyName { get; set; }


        /// <summary>
        /// Sets only PropertyName; the remaining fields stay null until they are assigned.
        /// </summary>
        public CrmGatewayClassProperty(string propertyName)
        {
            this.PropertyName = propertyName;
        }
    }


    /// <summary>
    /// Links a parent class to a child class through a named relationship and a key field.
    /// </summary>
    [Serializable]
    [IsScriptRelevant]
    [DataContract]
    public class CrmGatewayChildRelationship
    {
        [DataMember]
        public string ChildClassName { get; set; }

        [DataMember]
        public string KeyFieldName { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// The keyField argument is stored in KeyFieldName.
        /// </summary>
        public CrmGatewayChildRelationship(string name, string childClassName, string keyField)
        {
            this.Name = name;
            this.ChildClassName = childClassName;
            this.KeyFieldName = keyField;
        }
    }
}
