/*
 * Holds the outcome of comparing a database against a master structure: the differences found and
 * a flag for whether the master structure exists.
 */
namespace ZENSANIA.SqlDataStructureHelper.Model
{
    public class CheckDatabaseStructureResult
    {
        public bool AreIdentical
        {
            get
            {
                // True only when every error list in Differences is empty. The three Warnings
                // lists are not checked, so a result that has only warnings still counts as
                // identical. Differences must be assigned before this is read, because the
                // constructor leaves it null and the read would throw.
                return Differences.DifferingDatabaseProperties.Count == 0
                    && Differences.MissingTables.Count == 0
                    && Differences.MissingColumns.Count == 0
                    && Differences.DifferingColumnDataTypes.Count == 0
                    && Differences.DifferingColumMaximumLength.Count == 0
                    && Differences.DifferingNumericPrecision.Count == 0
                    && Differences.DifferingNumericScale.Count == 0
                    && Differences.DifferingNullable.Count == 0
                    && Differences.DifferingDefault.Count == 0
                    && Differences.MissingPrimaryKeys.Count == 0
                    && Differences.MissingForeignKeys.Count == 0
                    && Differences.MissingIndexes.Count == 0
                    && Differences.DifferingIndexFilterDefinition.Count == 0
                    && Differences.DifferingIndexType.Count == 0
                    && Differences.DifferingIndexUnique.Count == 0
                    && Differences.MissingIndexKeys.Count == 0
                    && Differences.DifferingIndexKeyIsDescending.Count == 0
                    && Differences.DifferingIndexKeyOrder.Count == 0;
            }
        }

        public DatabaseStructureDifferences Differences { get; set; }

        public bool MasterDataStructureExists { get; set; }

        public CheckDatabaseStructureResult()
        {
        }
    }
}
