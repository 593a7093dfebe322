using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace ZENSANIA.DataTransfer.DTO.DynamicCollection
{
    /// <summary>
    /// Column description: position, name and CLR type, with the type carried by name for
    /// serializers.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DynamicDataSourceColumn
    {
        #region Constructors

        public DynamicDataSourceColumn(int index, string name, Type type)
        {
            Index = index;
            Name = name;
            Type = type;
        }

        public DynamicDataSourceColumn()
        {
        }

        #endregion

        #region source properties

        /// <summary>
        /// gets column's zero-based index
        /// </summary>
        [DataMember]
        public int Index { get; set; }

        /// <summary>
        /// Gets the name of the column
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        #endregion source properties

        #region properties

        /// <summary>
        /// Gets type of the column
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        [JsonIgnore]
        public Type Type { get; set; }

        /// <summary>
        /// Gets the storage type name of the column
        /// </summary>
        [DataMember]
        [JsonInclude]
        // JSON doesn't have the civilized babysitready serializer for Type type so fixed it with TypeName
        public string TypeName { get => Type!.FullName; set => Type = Type.GetType(value)!; }

        #endregion
    }
}
