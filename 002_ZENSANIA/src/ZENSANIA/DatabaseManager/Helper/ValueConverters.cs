/*
 * Turns a compatibility level into a label, and compares a database's level with its server's
 * level to choose a colour; the shared helper resolves both levels.
 */
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace ZENSANIA.DatabaseManager.Helper;

public class CompatibilityLevelDisplayConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        var level = CompatibilityLevelHelper.ResolveLevel(value);

        return level.HasValue
            ? CompatibilityLevelHelper.GetDisplayText(level.Value)
            : string.Empty;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // DoNothing leaves the binding source unchanged.
        return Binding.DoNothing;
    }
}

public class CompatibilityLevelBrushConverter : IMultiValueConverter
{
    public object? Convert(object?[]? values, Type targetType, object? parameter, CultureInfo culture)
    {
        if (values == null || values.Length < 1)
        {
            return Brushes.Gray;
        }

        // Checks run in this order. Missing values or an unresolvable database level give gray, a
        // level below 130 gives red whatever the server is, and an unknown server level then gives
        // gray. For example, database 150 with server 160 is dark orange, 160 with 150 is slate
        // blue, and equal levels are green.
        var dbLevel = CompatibilityLevelHelper.ResolveLevel(values[0]);

        if (!dbLevel.HasValue)
        {
            return Brushes.Gray;
        }

        if (dbLevel.Value < 130)
        {
            return Brushes.Red;
        }

        var serverLevel = values.Length > 1
            ? CompatibilityLevelHelper.ResolveLevel(values[1])
            : null;

        if (!serverLevel.HasValue)
        {
            return Brushes.Gray;
        }

        if (dbLevel.Value == serverLevel.Value)
        {
            return Brushes.Green;
        }

        return dbLevel.Value < serverLevel.Value
            ? Brushes.DarkOrange
            : Brushes.SlateBlue;
    }

    public object?[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
    {
        // Returns one null per target type, so the binding gets an array of the expected length.
        return targetTypes == null ? [] : new object?[targetTypes.Length];
    }
}
