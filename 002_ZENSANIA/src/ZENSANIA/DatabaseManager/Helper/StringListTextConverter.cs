using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace ZENSANIA.DatabaseManager.Helper;

/// <summary>
/// Shows a list of strings (e-mail addresses) as one text separated by ';' and splits it back.
/// </summary>
public class StringListTextConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is IEnumerable<string> values ? string.Join("; ", values) : string.Empty;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return (value as string ?? string.Empty)
            .Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .ToList();
    }
}
