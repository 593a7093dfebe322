/*
 * Serializable list of the columns that make up a table's primary key.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    [Serializable, CollectionDataContract]
    public class SqlPrimaryKeys : List<SqlColumn>
    {
    }
}
