/*
 * Serializable list of a table's foreign keys.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    [Serializable, CollectionDataContract]
    public class SqlForeignKeys : List<SqlForeignKey>
    {
    }
}
