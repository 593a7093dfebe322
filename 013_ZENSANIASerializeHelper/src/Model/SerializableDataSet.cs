/*
 * Wraps a list of table contracts so that a whole set of tables can be serialized as one object.
 */
using System.Collections.Generic;

namespace ZENSANIA.SerializeHelper.Model
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContract]
    public class SerializableDataSet
    {
        /// <summary>
        /// Order 10 fixes this member's position in the data contract, and the list starts out
        /// empty rather than null.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 10)]
        public List<SerializableDataTable> Tables { get; set; } = new List<SerializableDataTable>();
    }
}
