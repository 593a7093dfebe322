/*
 * Holds an asynchronous callback that takes one entry of type T and returns a Result. Unlike the
 * other query types, it carries no serialization attributes.
 */
using System;
using System.Threading.Tasks;
using ZENSANIA.DataTransfer.DTO.Common;

namespace ZENSANIA.DataTransfer.DTO.DynamicQuery
{
    public class QueryPostProcessor<T>
    {
        public QueryPostProcessor()
        {
        }

        public QueryPostProcessor(Func<T, Task<Result>> processEntry)
        {
            ProcessEntry = processEntry;
        }

        public Func<T, Task<Result>> ProcessEntry { get; set; }
    }
}
