/*
 * Pairs a field name with a value. The second constructor wraps the value in SerializableObject.
 */
using System;
using System.Runtime.Serialization;
using ZENSANIA.DataTransfer.DTO.DynamicCollection;

namespace ZENSANIA.DataTransfer.DTO.DynamicQuery
{
    [Serializable]
    [DataContract]
    public class QueryIndex
    {
        /// <summary>
        /// The parameterless constructor leaves both members null, for use by deserializers and
        /// object initializers.
        /// </summary>
        public QueryIndex()
        {
        }

        public QueryIndex(string field, object value)
        {
            Field = field;
            Value = new SerializableObject(value);
        }

        [DataMember(Order = 10)]
        public string Field { get; set; }

        [DataMember(Order = 20)]
        public SerializableObject Value { get; set; }
    }
}
