/*
 * Generic request contract that carries query settings for type T.
 */
using ZENSANIA.DataTransfer.DTO.DynamicQuery;

namespace ZENSANIA.DataTransfer.Interface
{
    public interface IDataAdapterRequest<T>
    {
        QuerySettings QuerySettings { get; set; }
    }
}
