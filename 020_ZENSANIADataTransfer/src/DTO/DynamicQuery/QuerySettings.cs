/*
 * Gathers all query options into one serializable object: includes, property selection, search,
 * paging, sorting, filters, an index lookup and a distinct-by field. Every member starts null, so
 * any option left unset is absent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.DynamicQuery
{
    [Serializable]
    [DataContract]
    public class QuerySettings
    {
        [DataMember(Order = 10)]
        public List<QueryIncludeBase> Includes { get; set; }

        [DataMember(Order = 20)]
        public PropertySelection PropertySelection { get; set; }

        /// <summary>
        /// Declared early but given Order 80, so it is serialized after Where.
        /// </summary>
        [DataMember(Order = 80)]
        public QueryIndex QueryIndex { get; set; }

        [DataMember(Order = 30)]
        public List<QuerySearch> Search { get; set; }

        /// <summary>
        /// Nullable so that an absent Skip or Take stays distinct from zero.
        /// </summary>
        [DataMember(Order = 40)]
        public int? Skip { get; set; }

        [DataMember(Order = 50)]
        public List<QuerySort> Sorts { get; set; }

        [DataMember(Order = 60)]
        public int? Take { get; set; }

        [DataMember(Order = 70)]
        public List<QueryWhere> Where { get; set; }

        [DataMember(Order = 90)]
        public string DistinctBy { get; set; }
    }
}
