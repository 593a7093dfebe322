/*
 * List of columns, registered as a known type of SqlTableInfo.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    [Serializable, DataContract]
    public class SqlPrimaryKey : List<SqlColumn>
    {
    }
}
