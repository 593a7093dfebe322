/*
 * Describes one table: its name, an Ignore flag, its columns, primary key columns, foreign keys
 * and indexes.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    [Serializable, DataContract]
    [KnownType(typeof(SqlColumns))]
    [KnownType(typeof(SqlPrimaryKey))]
    [KnownType(typeof(SqlForeignKeys))]
    [KnownType(typeof(SqlIndexes))]
    public class SqlTableInfo
    {
        /// <summary>
        /// Both constructors create empty collections, so none of them is null on a new object. The
        /// parameterless constructor starts with an empty Name, which is what SqlForeignKey's
        /// default table objects get.
        /// </summary>
        public SqlTableInfo()
        {
            Name = string.Empty;
            Columns = new SqlColumns();
            PrimaryKeys = new SqlPrimaryKeys();
            ForeignKeys = new SqlForeignKeys();
            Indexes = new SqlIndexes();
            Ignore = false;
        }

        public SqlTableInfo(string name)
        {
            Name = name;
            Columns = new SqlColumns();
            PrimaryKeys = new SqlPrimaryKeys();
            ForeignKeys = new SqlForeignKeys();
            Indexes = new SqlIndexes();
        }

        public override string ToString()
        {
            return $"{Name} ({Columns.Count} columns)";
        }

        /// <summary>
        /// Set through DataStructureInfo.MarkTableObjectsAsIgnored; false unless changed.
        /// </summary>
        [DataMember]
        public bool Ignore { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public SqlColumns Columns { get; set; }

        [DataMember]
        public SqlPrimaryKeys PrimaryKeys { get; set; }

        [DataMember]
        public SqlForeignKeys ForeignKeys { get; set; }

        [DataMember]
        public SqlIndexes Indexes { get; set; }
    }
}
