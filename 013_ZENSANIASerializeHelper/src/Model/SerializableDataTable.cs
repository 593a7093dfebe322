using System.Collections.Generic;

namespace ZENSANIA.SerializeHelper.Model
{
    /// <summary>
    /// A more complete serialization solution for DataTable 
    /// that preserves schema and handles complex types better.
    /// </summary>
    [System.Serializable]
    [System.Runtime.Serialization.DataContract]
    public class SerializableDataTable
    {
        /// <summary>
        /// Dictionary of column data types where key is column name and value is .NET type name
        /// </summary>
		[System.Runtime.Serialization.DataMember(Order = 10)]
        public Dictionary<string, string> Types { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Row data where each row is a dictionary of column name to value
        /// </summary>
		[System.Runtime.Serialization.DataMember(Order = 20)]
        public List<Dictionary<string, object>> Data { get; set; } = new List<Dictionary<string, object>>();
    }
}
