/*
 * Pairs a list-shaped query result with its QueryInfo metadata. Its constructors either leave both
 * members null or set both.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.DynamicQuery
{
    [Serializable]
    [DataContract]
    public class ApplyQueryResult<T> where T : class, IList
    {
        public ApplyQueryResult()
        {
        }

        public ApplyQueryResult(T value, QueryInfo queryInfo)
        {
            Value = value;
            QueryInfo = queryInfo;
        }

        /// <summary>
        /// Serialized by Order, so QueryInfo is written before Value.
        /// </summary>
        [DataMember(Order = 10)]
        public QueryInfo QueryInfo { get; set; }

        [DataMember(Order = 20)]
        public T Value { get; set; }
    }
}
