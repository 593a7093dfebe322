/*
 * Maps SQL Server compatibility levels to display labels and works out which known levels a server
 * can offer. GetSupportedLevels bounds KnownLevels below by DetermineMinimumLevel and above by the
 * server level itself.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZENSANIA.SqlServerAndDatabaseHelper.Helper
{
    public static class CompatibilityLevelCatalog
    {
        public static readonly int[] KnownLevels =
        {
            80, 90, 100, 105, 110, 120, 130, 140, 150, 160, 170
        };

        private static readonly Dictionary<int, string> CompatibilityLabels = new()
        {
            { 80, "2000" },
            { 90, "2005" },
            { 100, "2008" },
            { 105, "2008 R2" },
            { 110, "2012" },
            { 120, "2014" },
            { 130, "2016" },
            { 140, "2017" },
            { 150, "2019" },
            { 160, "2022" },
            { 170, "2025" }
        };

        /// <summary>
        /// Levels missing from the table fall back to the plain number, so 95 yields "95".
        /// </summary>
        public static string GetDisplayText(int compatibilityLevel)
        {
            return CompatibilityLabels.TryGetValue(compatibilityLevel, out var label)
                ? label
                : compatibilityLevel.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// With serverLevel 130 the result is 100, 105, 110, 120, 130. With null it is every known
        /// level from 80 to 170.
        /// </summary>
        public static IEnumerable<int> GetSupportedLevels(int? serverLevel)
        {
            var minLevel = DetermineMinimumLevel(serverLevel);
            var maxLevel = serverLevel ?? KnownLevels.Max();
            return KnownLevels.Where(level => level >= minLevel && level <= maxLevel);
        }

        /// <summary>
        /// Null and any level not listed map to 80. A level of 160 or more, such as 175, maps to
        /// 100.
        /// </summary>
        private static int DetermineMinimumLevel(int? serverLevel) =>
            serverLevel switch
            {
                >= 160 => 100,
                150 => 100,
                140 => 100,
                130 => 100,
                120 => 100,
                110 => 90,
                105 => 90,
                100 => 90,
                90 => 80,
                80 => 80,
                _ => 80
            };
    }
}
