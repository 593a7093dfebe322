/*
 * Describes one filter condition or, through Predicate, a nested group of conditions, so filters
 * form a tree. Each node holds a field, an operator, a wrapped value and the way it joins its
 * siblings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZENSANIA.DataTransfer.DTO.DynamicCollection;

namespace ZENSANIA.DataTransfer.DTO.DynamicQuery
{
    [Serializable]
    [DataContract]
    public class QueryWhere
    {
        [DataContract]
        public enum PredicateCondition
        {
            [EnumMember]
            And = 1,

            [EnumMember]
            Or = 2
        }

        [DataContract]
        public enum PredicateOperator
        {
            [EnumMember]
            LessThan = 1,

            [EnumMember]
            LessThanOrEqual = 2,

            [EnumMember]
            Equals = 3,

            [EnumMember]
            NotEquals = 4,

            [EnumMember]
            GreaterThanOrEqual = 5,

            [EnumMember]
            GreaterThan = 6,

            [EnumMember]
            StartsWith = 7,

            [EnumMember]
            EndsWith = 8,

            [EnumMember]
            Contains = 9,

            [EnumMember]
            Undefined = 10,

            [EnumMember]
            Between = 20
        }

        [DataMember(Order = 10)]
        public PredicateCondition Condition { get; set; }

        [DataMember(Order = 20)]
        public string Field { get; set; }

        /// <summary>
        /// Case is ignored unless this is turned off, and the operator stays Equals unless set.
        /// </summary>
        [DataMember(Order = 30)]
        public bool IgnoreCase { get; set; } = true;

        [DataMember(Order = 40)]
        public bool IsComplex { get; set; }

        [DataMember(Order = 50)]
        public PredicateOperator Operator { get; set; } = PredicateOperator.Equals;

        /// <summary>
        /// The child conditions of a group node; nested lists can go to any depth.
        /// </summary>
        [DataMember(Order = 60)]
        public List<QueryWhere> Predicate { get; set; }

        [DataMember(Order = 70)]
        public SerializableObject Value { get; set; }
    }
}
