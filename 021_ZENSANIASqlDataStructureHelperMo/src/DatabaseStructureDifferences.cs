/*
 * Collects each difference between a database and its master structure, with one list per kind of
 * difference. Every list starts empty and is get-only, so callers add entries instead of replacing
 * lists. AreIdentical and GenerateProtocol both read these lists.
 */
namespace ZENSANIA.SqlDataStructureHelper.Model
{
    public class DatabaseStructureDifferences
    {
        public List<DataBasePropertyInfo> DifferingDatabaseProperties { get; } = [];

        public List<SqlTableInfo> MissingTables { get; } = [];

        public List<SqlFieldInfo> MissingColumns { get; } = [];

        public List<SqlFieldsInfo> DifferingColumnDataTypes { get; } = [];

        public List<SqlFieldsInfo> DifferingColumMaximumLength { get; } = [];

        /// <summary>
        /// The three Warnings lists are reported in a separate warning block, and AreIdentical
        /// ignores them.
        /// </summary>
        public List<SqlFieldsInfo> DifferingColumMaximumLengthWarnings { get; } = [];

        public List<SqlFieldsInfo> DifferingNumericPrecision { get; } = [];

        public List<SqlFieldsInfo> DifferingNumericPrecisionWarnings { get; } = [];

        public List<SqlFieldsInfo> DifferingNumericScale { get; } = [];

        public List<SqlFieldsInfo> DifferingNullable { get; } = [];

        public List<SqlFieldsInfo> DifferingDefault { get; } = [];

        public List<SqlFieldsInfo> DifferingDefaultWarnings { get; } = [];

        public List<SqlFieldInfo> MissingPrimaryKeys { get; } = [];

        public List<SqlForeignKeyInfo> MissingForeignKeys { get; } = [];

        public List<SqlIndexInfo> MissingIndexes { get; } = [];

        public List<SqlIndexesInfo> DifferingIndexFilterDefinition { get; } = [];

        public List<SqlIndexesInfo> DifferingIndexType { get; } = [];

        public List<SqlIndexesInfo> DifferingIndexUnique { get; } = [];

        public List<SqlIndexKeyInfo> MissingIndexKeys { get; } = [];

        /// <summary>
        /// GenerateProtocol reads SqlKey.IsDescending from these entries, so each one must carry
        /// the current key; MissingIndexKeys entries need not.
        /// </summary>
        public List<SqlIndexKeyInfo> DifferingIndexKeyIsDescending { get; } = [];

        public List<SqlIndexOrderInfo> DifferingIndexKeyOrder { get; } = [];
    }
}
