/*
 * Holds the settings for one include: the names and reflected PropertyInfo values of a destination
 * property, a destination ID property and an ID property, plus a Guid-keyed dictionary of objects.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.DynamicQuery
{
    [Serializable]
    [DataContract]
    public class QueryIncludeBase
    {
        /// <summary>
        /// Serialized by its Order value rather than by where it is declared, so it is written
        /// after DestinationPropertyName.
        /// </summary>
        [DataMember(Order = 40)]
        public Dictionary<Guid, object> Dictionary { get; set; } = new();

        [DataMember(Order = 10)]
        public string DestinationIDPropertyName { get; set; }

        [DataMember(Order = 20)]
        public PropertyInfo DestinationPropertyInfo { get; set; }

        [DataMember(Order = 30)]
        public string DestinationPropertyName { get; set; }

        [DataMember(Order = 50)]
        public PropertyInfo IDPropertyInfo { get; set; }

        [DataMember(Order = 60)]
        public string IDPropertyName { get; set; }
    }
}
