/*
 * Negates a bound bool in both directions, so it also works in two-way bindings. A null or
 * non-bool value becomes false, not true.
 */
using System.Globalization;
using System.Windows.Data;

namespace NormeRex.G3.Trolley.Converters;

public sealed class InverseBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is bool boolValue ? !boolValue : false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is bool boolValue ? !boolValue : false;
    }
}
