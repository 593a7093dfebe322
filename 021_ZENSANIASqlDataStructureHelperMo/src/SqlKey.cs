/*
 * One key column of an index, identified by name; it is ascending unless IsDescending is set.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    [Serializable, DataContract]
    public class SqlKey
    {
        public SqlKey(string name)
        {
            Name = name;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsDescending { get; set; }
    }
}
