/*
 * Turns a result cell value into the short text shown in the grid. Null and DBNull become empty,
 * only the text before the first CR or LF is kept, and that text is cut to 256 characters. " …" is
 * appended whenever anything was dropped.
 */
using System.Globalization;
using System.Windows.Data;

namespace ZENSANIA.DatabaseManager.View.Dialog
{
    public sealed class ResultCellDisplayConverter : IValueConverter
    {
        private const int MaxLength = 256;

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value == null || value == DBNull.Value)
            {
                return string.Empty;
            }

            string? text = value.ToString();
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            // Example: "abc\r\ndef" becomes "abc …", and a 300-character single line becomes its
            // first 256 characters plus " …".
            int lineBreakIndex = text.IndexOfAny(new[] { '\r', '\n' });
            string firstLine = lineBreakIndex >= 0 ? text.Substring(0, lineBreakIndex) : text;

            if (firstLine.Length > MaxLength)
            {
                return string.Concat(firstLine.AsSpan(0, MaxLength), " …".AsSpan());
            }

            if (lineBreakIndex >= 0)
            {
                return firstLine + " …";
            }

            return firstLine;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // The conversion is one-way, because the grid cells only display values.
            throw new NotSupportedException();
        }
    }
}
