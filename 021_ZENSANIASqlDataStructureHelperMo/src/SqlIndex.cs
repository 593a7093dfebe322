/*
 * Describes one index: its name, uniqueness, type, optional filter definition and its ordered key
 * columns, which start as an empty list.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    [Serializable, DataContract]
    public class SqlIndex
    {
        public SqlIndex(string name)
        {
            Name = name;
            Keys = new Keys();
        }

        public override string ToString()
        {
            // An index named IX with two keys prints "IX (2 keys)".
            return $"{Name} ({Keys.Count} keys)";
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsUnique { get; set; }

        [DataMember]
        public IndexType IndexType { get; set; }

        [DataMember]
        public string FilterDefinition { get; set; }

        [DataMember]
        public Keys Keys { get; set; }
    }
}
