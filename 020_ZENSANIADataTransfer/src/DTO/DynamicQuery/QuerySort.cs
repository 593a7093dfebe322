/*
 * Names one property to sort by and the direction to sort in.
 */
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.DynamicQuery
{
    [Serializable]
    [DataContract]
    public class QuerySort
    {
        [DataMember(Order = 10)]
        public QuerySortDirection Direction { get; set; }

        [DataMember(Order = 20)]
        public string PropertyName { get; set; }
    }
}
