/*
 * Generic query contract that carries a property selection for T.
 */
using ZENSANIA.DataTransfer.DTO.DynamicQuery;

namespace ZENSANIA.DataTransfer.Interface
{
    public interface ISelectionQuery<T>
    {
        PropertySelection PropertySelection { get; set; }
    }
}
