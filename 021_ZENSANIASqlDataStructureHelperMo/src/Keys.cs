/*
 * Ordered list of an index's key columns, serialized as a data-contract collection.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    [Serializable, CollectionDataContract]
    public class Keys : List<SqlKey>
    {
    }
}
