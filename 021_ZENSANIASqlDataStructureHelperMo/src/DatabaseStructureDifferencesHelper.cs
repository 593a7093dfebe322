/*
 * Turns a DatabaseStructureDifferences into a readable text report. Each kind of difference
 * becomes a section with a heading, one line per entry naming the table and the column or index,
 * and a trailing blank line. Sections for empty lists are skipped, so when nothing differs the
 * result is an empty string. Error sections come first in a fixed order, followed by a bannered
 * block for the three warning lists.
 */
using System.Text;

namespace ZENSANIA.SqlDataStructureHelper.Model
{
    public static class DatabaseStructureDifferencesHelper
    {
        public static string GenerateProtocol(DatabaseStructureDifferences differences)
        {
            var sb = new StringBuilder();

            // Every block below follows this shape: skip if empty, heading, one line per entry,
            // blank line. Their order here is the order in the report.
            if (differences.DifferingDatabaseProperties.Count > 0)
            {
                sb.AppendLine("Differing database properties:");
                // For example, Collation with master "A" and current "B" prints "Collation should
                // be A (current is B)".
                differences.DifferingDatabaseProperties.ForEach(property => sb.AppendLine($"{property.PropertyName} should be {property.MasterValue} (current is {property.Value})"));
                sb.AppendLine();
            }

            if (differences.MissingTables.Count > 0)
            {
                sb.AppendLine("Missing tables:");
                differences.MissingTables.ForEach(table => sb.AppendLine($"{table.Name}"));
                sb.AppendLine();
            }

            if (differences.MissingColumns.Count > 0)
            {
                sb.AppendLine("Missing columns:");
                // Names the column from the master side only, as Table.Column, because the current
                // database has no such column.
                differences.MissingColumns.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterColumn.Name}"));
                sb.AppendLine();
            }

            if (differences.DifferingColumnDataTypes.Count > 0)
            {
                sb.AppendLine("Differing column data types:");
                // Expected values come from MasterColumn and current ones from Column, so both
                // must be set on SqlFieldsInfo entries.
                differences.DifferingColumnDataTypes.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterColumn.Name} data type should be {column.MasterColumn.DataType} (current is {column.Column.DataType})"));
                sb.AppendLine();
            }

            if (differences.DifferingColumMaximumLength.Count > 0)
            {
                sb.AppendLine("Differing column maximum lengths (length is insufficient):");
                // Lengths print as raw numbers, so -1, which DataTypeCreationString renders as
                // max, appears here as -1.
                differences.DifferingColumMaximumLength.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterColumn.Name} field length should be {column.MasterColumn.CharacterMaximumLength} (current is {column.Column.CharacterMaximumLength})"));
                sb.AppendLine();
            }

            if (differences.DifferingNumericPrecision.Count > 0)
            {
                sb.AppendLine("Differing numeric precisions (precision is insufficient):");
                // The heading marks these as insufficient precision; precision higher than the
                // master goes to DifferingNumericPrecisionWarnings.
                differences.DifferingNumericPrecision.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterColumn.Name} precision should be {column.MasterColumn.NumericPrecision} (current is {column.Column.NumericPrecision})"));
                sb.AppendLine();
            }

            if (differences.DifferingNumericScale.Count > 0)
            {
                sb.AppendLine("Differing numeric scales:");
                // Numeric scale has no warning counterpart, so every scale mismatch is reported in
                // this section.
                differences.DifferingNumericScale.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterColumn.Name} numeric scale should be {column.MasterColumn.NumericScale} (current is {column.Column.NumericScale})"));
                sb.AppendLine();
            }

            if (differences.DifferingNullable.Count > 0)
            {
                sb.AppendLine("Differing nullable properties:");
                // Booleans become phrases: master true and current false print "should be nullable
                // (current is not nullable)".
                differences.DifferingNullable.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterColumn.Name} should {(column.MasterColumn.IsNullable ? "be nullable" : "not be nullable")} (current is {(column.Column.IsNullable ? "nullable" : "not nullable")})"));
                sb.AppendLine();
            }

            if (differences.DifferingDefault.Count > 0)
            {
                sb.AppendLine("Differing default values (default is unsuitable):");
                // A null or empty default prints as nothing after "should be", unlike the warning
                // section, which substitutes <nothing>.
                differences.DifferingDefault.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterColumn.Name} default value should be {column.MasterColumn.Default} (current is {column.Column.Default})"));
                sb.AppendLine();
            }

            if (differences.MissingPrimaryKeys.Count > 0)
            {
                sb.AppendLine("Missing primary keys:");
                // Entries are SqlFieldInfo, so each line names one master column that should be
                // part of the primary key.
                differences.MissingPrimaryKeys.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterColumn.Name}"));
                sb.AppendLine();
            }

            if (differences.MissingForeignKeys.Count > 0)
            {
                sb.AppendLine("Missing foreign keys:");
                // Prints the master table name followed by the foreign key constraint name.
                differences.MissingForeignKeys.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.ForeignKey.Name}"));
                sb.AppendLine();
            }

            if (differences.MissingIndexes.Count > 0)
            {
                sb.AppendLine("Missing indexes:");
                differences.MissingIndexes.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterIndex.Name}"));
                sb.AppendLine();
            }

            if (differences.DifferingIndexFilterDefinition.Count > 0)
            {
                sb.AppendLine("Differing index filter definitions:");
                // A null filter definition prints as empty text on either side.
                differences.DifferingIndexFilterDefinition.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterIndex.Name} filter definition should be {column.MasterIndex.FilterDefinition} (current is {column.Index.FilterDefinition})"));
                sb.AppendLine();
            }

            if (differences.DifferingIndexType.Count > 0)
            {
                sb.AppendLine("Differing index types:");
                differences.DifferingIndexType.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterIndex.Name} index type should be {column.MasterIndex.IndexType} (current is {column.Index.IndexType})"));
                sb.AppendLine();
            }

            if (differences.DifferingIndexUnique.Count > 0)
            {
                sb.AppendLine("Differing index unique properties:");
                differences.DifferingIndexUnique.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterIndex.Name} should {(column.MasterIndex.IsUnique ? "be unique" : "not be unique")} (current is {(column.Index.IsUnique ? "unique" : "not unique")})"));
                sb.AppendLine();
            }

            if (differences.MissingIndexKeys.Count > 0)
            {
                sb.AppendLine("Missing index keys:");
                // Each line names the table and the master index that the missing key belongs to.
                differences.MissingIndexKeys.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterIndex.Name}"));
                sb.AppendLine();
            }

            if (differences.DifferingIndexKeyIsDescending.Count > 0)
            {
                sb.AppendLine("Differing index key is descending properties:");
                // Needs both MasterSqlKey and SqlKey on each entry, because both IsDescending
                // flags are read.
                differences.DifferingIndexKeyIsDescending.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterIndex.Name} key {column.MasterSqlKey.Name} should {(column.MasterSqlKey.IsDescending ? "be descending" : "not be descending")} (current is {(column.SqlKey.IsDescending ? "descending" : "not descending")})"));
                sb.AppendLine();
            }

            if (differences.DifferingIndexKeyOrder.Count > 0)
            {
                sb.AppendLine("Differing index key order:");
                // Key orders are ready-made strings held by SqlIndexOrderInfo and are printed as
                // they are.
                differences.DifferingIndexKeyOrder.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterIndex.Name} key {column.MasterIndex.Name} order should be {column.MasterKeyOrder} (current is {column.KeyOrder})"));
                sb.AppendLine();
            }

            // The warning block appears when any of the three warning lists has entries, and its
            // sub-sections follow the same skip-if-empty rule.
            if (differences.DifferingColumMaximumLengthWarnings.Count > 0 || differences.DifferingNumericPrecisionWarnings.Count > 0 || differences.DifferingDefaultWarnings.Count > 0)
            {
                var tmp = "Warnings: The following differences are only warnings and do not necessarily indicate an error.";
                // The banner is a row of '#' as long as the message: a 40-character message gets
                // 40 '#' above and below. The leading "\n" and the final "\n" plus AppendLine's
                // line break leave blank lines around it.
                string tmpFill = string.Empty.PadRight(tmp.Length, '#');
                sb.AppendLine($"\n{tmpFill}\n{tmp}\n{tmpFill}\n");

                if (differences.DifferingColumMaximumLengthWarnings.Count > 0)
                {
                    sb.AppendLine("Differing column maximum lengths (length is longer than expected):");
                    differences.DifferingColumMaximumLengthWarnings.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterColumn.Name} field length should be {column.MasterColumn.CharacterMaximumLength} (current is {column.Column.CharacterMaximumLength})"));
                    sb.AppendLine();
                }

                if (differences.DifferingNumericPrecisionWarnings.Count > 0)
                {
                    sb.AppendLine("Differing numeric precisions (precision higher than expected):");
                    differences.DifferingNumericPrecisionWarnings.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterColumn.Name} precision should be {column.MasterColumn.NumericPrecision} (current is {column.Column.NumericPrecision})"));
                    sb.AppendLine();
                }

                if (differences.DifferingDefaultWarnings.Count > 0)
                {
                    sb.AppendLine("Differing default values (default is more convenient than expected):");
                    // Here a null or empty master default is shown as <nothing>, so a line reads
                    // "should be <nothing> (current is (0))" when only the database has a default.
                    differences.DifferingDefaultWarnings.ForEach(column => sb.AppendLine($"{column.MasterTable.Name}.{column.MasterColumn.Name} default value should be {(!string.IsNullOrEmpty(column.MasterColumn.Default) ? column.MasterColumn.Default : "<nothing>")} (current is {column.Column.Default})"));
                    sb.AppendLine();
                }
            }

            return sb.ToString();
        }
    }
}
