/*
 * Describes a text search over a list of fields: the search key, an operator kept as a free
 * string, and whether case is ignored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.DynamicQuery
{
    [Serializable]
    [DataContract]
    public class QuerySearch
    {
        [DataMember(Order = 10)]
        public List<string> Fields { get; set; }

        [DataMember(Order = 20)]
        public bool IgnoreCase { get; set; }

        [DataMember(Order = 30)]
        public string Key { get; set; }

        [DataMember(Order = 40)]
        public string Operator { get; set; }
    }
}
