using System.Globalization;
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;

namespace ZENSANIA.DatabaseManager.Helper;

/// <summary>
/// Reads a compatibility level from a bound value and names it (texts from <see cref="CompatibilityLevelCatalog"/>).
/// </summary>
internal static class CompatibilityLevelHelper
{
    /// <summary>
    /// The level of a number, a numeric string or a <see cref="CompatibilityOption"/>; null for anything else.
    /// </summary>
    public static int? ResolveLevel(object? value)
    {
        return value switch
        {
            null => null,
            int level => level,
            byte or short or long => System.Convert.ToInt32(value, CultureInfo.InvariantCulture),
            CompatibilityOption option => option.Level,
            string text when int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int parsed) => parsed,
            _ => null
        };
    }

    /// <summary>
    /// Product name of the level, e.g. 160 gives "2022".
    /// </summary>
    public static string GetDisplayText(int compatibilityLevel)
    {
        return CompatibilityLevelCatalog.GetDisplayText(compatibilityLevel);
    }
}
