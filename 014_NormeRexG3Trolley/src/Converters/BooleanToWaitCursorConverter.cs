/*
 * Maps a bound busy flag to a cursor. Only a boxed true gives the wait cursor; false, null or any
 * non-bool gives the arrow. ConvertBack throws, so the converter works one way only.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;

namespace NormeRex.G3.Trolley.Converters;

public sealed class BooleanToWaitCursorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value is true ? Cursors.Wait : Cursors.Arrow;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
