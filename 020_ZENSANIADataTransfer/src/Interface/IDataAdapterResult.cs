/*
 * Generic result contract that pairs a list of T with query information.
 */
using ZENSANIA.DataTransfer.DTO.DynamicQuery;
using System.Collections.Generic;

namespace ZENSANIA.DataTransfer.Interface
{
    public interface IDataAdapterResult<T>
    {
        List<T> Data { get; set; }

        QueryInfo QueryInfo { get; set; }
    }
}
