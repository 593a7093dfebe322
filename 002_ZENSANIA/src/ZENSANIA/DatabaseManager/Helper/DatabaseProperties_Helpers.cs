/*
 * Builds the selectable compatibility options: the catalog lists the levels supported for a
 * possibly null server level, and each level becomes an option that pairs the number with a label.
 */
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;

namespace ZENSANIA.DatabaseManager.Helper
{
    internal static class CompatibilityOptionsHelper
    {
        public static IEnumerable<CompatibilityOption> BuildOptions(int? serverLevel)
        {
            return CompatibilityLevelCatalog.GetSupportedLevels(serverLevel)
                .Select(level => new CompatibilityOption(level));
        }
    }

    internal sealed class CompatibilityOption
    {
        public CompatibilityOption(int level)
        {
            Level = level;
            // The label is the catalog text followed by the number in brackets, so Level stays the
            // value to store.
            Display = $"{CompatibilityLevelCatalog.GetDisplayText(level)} ({level})";
        }

        public string Display { get; }

        public int Level { get; }
    }
}
