/*
 * Serializable list of the tables in a database structure, kept in list order.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    [Serializable, CollectionDataContract]
    [KnownType(typeof(SqlTableInfo))]
    public class SqlTables : List<SqlTableInfo>
    {
    }
}
