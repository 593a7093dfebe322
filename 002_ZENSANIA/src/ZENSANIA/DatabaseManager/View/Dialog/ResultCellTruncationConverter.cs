/*
 * Decides whether the full-value button is shown. It returns Visible when a value contains CR or
 * LF or is longer than 256 characters, and Collapsed for null, DBNull, empty or short single-line
 * text.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ZENSANIA.DatabaseManager.View.Dialog
{
    public sealed class ResultCellTruncationConverter : IValueConverter
    {
        private const int MaxLength = 256;

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value == null || value == DBNull.Value)
            {
                return Visibility.Collapsed;
            }

            string? text = value.ToString();
            if (string.IsNullOrEmpty(text))
            {
                return Visibility.Collapsed;
            }

            // A single line of exactly 256 characters stays Collapsed, matching the display
            // converter, which shows that line in full.
            return text.IndexOfAny(new[] { '\r', '\n' }) >= 0 || text.Length > MaxLength
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
