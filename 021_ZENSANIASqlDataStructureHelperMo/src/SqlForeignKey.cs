/*
 * Describes one foreign key: the constraint name, the two tables and columns it links, its delete
 * action and its nullability.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    [Serializable, DataContract]
    public class SqlForeignKey
    {
        private string _tableName;
        private string _referencedTableName;

        public override string ToString()
        {
            return $"{Name} ({ReferencedColumn} -> {Table}.{Column})";
        }

        [DataMember]
        public string Name { get; set; } = string.Empty;

        [DataMember]
        public string TableName
        {
            get
            {
                // On first read, falls back to Table.Name and caches it, so later changes to Table
                // are not reflected. Assigning null turns the fallback back on.
                return _tableName ??= Table.Name;
            }
            set { _tableName = value; }
        }

        [DataMember]
        public string ReferencedTableName
        {
            get
            {
                return _referencedTableName ??= ReferencedTable.Name;
            }
            set { _referencedTableName = value; }
        }

        [DataMember]
        public DeleteReferentialAction DeleteReferentialAction { get; set; }

        [DataMember]
        public bool IsNullable { get; set; }

        /// <summary>
        /// Neither table object is a data member or serialized to JSON, so in serialized form only
        /// TableName and ReferencedTableName carry the link.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public SqlTableInfo Table { get; set; } = new SqlTableInfo();

        [System.Text.Json.Serialization.JsonIgnore]
        public SqlTableInfo ReferencedTable { get; set; } = new SqlTableInfo();

        [DataMember]
        public SqlColumn Column { get; set; } = new SqlColumn(string.Empty, string.Empty);

        [DataMember]
        public SqlColumn ReferencedColumn { get; set; } = new SqlColumn(string.Empty, string.Empty);
    }
}
