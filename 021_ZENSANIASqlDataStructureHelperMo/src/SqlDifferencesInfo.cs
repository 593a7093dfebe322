/*
 * Small holders that fill the lists in DatabaseStructureDifferences, one shape per kind of
 * difference, each starting from the master table. Types for missing items carry only master-side
 * data. Types for mismatches also carry the current object, so reports can show expected and
 * actual values together.
 */
using Microsoft.Data.SqlClient;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    /// <summary>
    /// Entry for a foreign key present in the master but missing; the constructor stores the master
    /// key in ForeignKey.
    /// </summary>
    public class SqlForeignKeyInfo
    {
        public SqlForeignKeyInfo(SqlTableInfo masterTable, SqlForeignKey masterForeignKey)
        {
            MasterTable = masterTable;
            ForeignKey = masterForeignKey;
        }

        public SqlTableInfo MasterTable { get; set; }

        public SqlForeignKey ForeignKey { get; set; }
    }

    /// <summary>
    /// Entry for a column on both sides that differs: MasterColumn holds the expected values and
    /// Column the current ones.
    /// </summary>
    public class SqlFieldsInfo
    {
        public SqlFieldsInfo(SqlTableInfo masterTable, SqlColumn masterColumn, SqlColumn column)
        {
            MasterTable = masterTable;
            MasterColumn = masterColumn;
            Column = column;
        }

        public SqlTableInfo MasterTable { get; set; }

        public SqlColumn MasterColumn { get; set; }

        public SqlColumn Column { get; set; }
    }

    /// <summary>
    /// Entry for an index that exists only in the master.
    /// </summary>
    public class SqlIndexInfo
    {
        public SqlIndexInfo(SqlTableInfo masterTable, SqlIndex masterIndex)
        {
            MasterTable = masterTable;
            MasterIndex = masterIndex;
        }

        public SqlTableInfo MasterTable { get; set; }

        public SqlIndex MasterIndex { get; set; }
    }

    /// <summary>
    /// Entry for a master column that is missing from the database or from its primary key.
    /// </summary>
    public class SqlFieldInfo
    {
        public SqlFieldInfo(SqlTableInfo masterTable, SqlColumn masterColumn)
        {
            MasterTable = masterTable;
            MasterColumn = masterColumn;
        }

        public SqlTableInfo MasterTable { get; set; }

        public SqlColumn MasterColumn { get; set; }
    }

    /// <summary>
    /// Entry for an index on both sides whose filter, type or uniqueness differs.
    /// </summary>
    public class SqlIndexesInfo
    {
        public SqlIndexesInfo(SqlTableInfo masterTable, SqlIndex masterIndex, SqlIndex index)
        {
            MasterTable = masterTable;
            MasterIndex = masterIndex;
            Index = index;
        }

        public SqlTableInfo MasterTable { get; set; }

        public SqlIndex MasterIndex { get; set; }

        public SqlIndex Index { get; set; }
    }

    public class SqlIndexKeyInfo
    {
        /// <summary>
        /// index and sqlKey default to null, so a missing key can be recorded from master data
        /// alone; descending mismatches pass both.
        /// </summary>
        public SqlIndexKeyInfo(SqlTableInfo masterTable, SqlIndex masterIndex, SqlKey masterSqlKey, SqlIndex index = null, SqlKey sqlKey = null)
        {
            MasterTable = masterTable;
            MasterIndex = masterIndex;
            MasterSqlKey = masterSqlKey;
            Index = index;
            SqlKey = sqlKey;
        }

        public SqlTableInfo MasterTable { get; set; }

        public SqlIndex MasterIndex { get; set; }

        public SqlKey MasterSqlKey { get; set; }

        public SqlIndex Index { get; set; }

        public SqlKey SqlKey { get; set; }
    }

    public class SqlIndexOrderInfo
    {
        /// <summary>
        /// Key orders arrive as preformatted strings, so their format is set by whoever builds the
        /// entry.
        /// </summary>
        public SqlIndexOrderInfo(SqlTableInfo masterTable, SqlIndex masterIndex, string masterKeyOrder, SqlIndex index, string keyOrder)
        {
            MasterTable = masterTable;
            MasterIndex = masterIndex;
            MasterKeyOrder = masterKeyOrder;
            Index = index;
            KeyOrder = keyOrder;
        }

        public SqlTableInfo MasterTable { get; set; }

        public SqlIndex MasterIndex { get; set; }

        public string MasterKeyOrder { get; set; }

        public SqlIndex Index { get; set; }

        public string KeyOrder { get; set; }
    }
}
