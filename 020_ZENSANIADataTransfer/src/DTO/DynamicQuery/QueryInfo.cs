/*
 * Carries metadata returned with a query result: a total record count, and the index and page of a
 * selected item. Each is nullable, so an absent value stays distinct from zero.
 */
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.DynamicQuery
{
    [Serializable]
    [DataContract]
    public class QueryInfo
    {
        public QueryInfo()
        {
        }

        public QueryInfo(int? recordsTotal)
        {
            RecordsTotal = recordsTotal;
        }

        [DataMember(Order = 10)]
        public int? RecordsTotal { get; set; }

        [DataMember(Order = 20)]
        public int? SelectedItemAtIndex { get; set; }

        [DataMember(Order = 30)]
        public int? SelectedItemAtPage { get; set; }
    }
}
