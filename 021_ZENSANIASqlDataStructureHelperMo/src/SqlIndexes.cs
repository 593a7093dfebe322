/*
 * Serializable index list whose Add hides the base method and returns the added index.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    [Serializable, CollectionDataContract]
    public class SqlIndexes : List<SqlIndex>
    {
        public new SqlIndex Add(SqlIndex index)
        {
            base.Add(index);
            return index;
        }
    }
}
