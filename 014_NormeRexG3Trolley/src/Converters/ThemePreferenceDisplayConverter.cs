/*
 * Turns ThemePreference values into display labels and back, so a list of labels can drive the
 * stored theme setting.
 */
using System.Globalization;
using System.Windows.Data;
using NormeRex.G3.Trolley.Settings;

namespace NormeRex.G3.Trolley.Converters;

public sealed class ThemePreferenceDisplayConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Unknown enum values fall back to their ToString name, and null falls back to an empty
        // string.
        return value switch
        {
            ThemePreference.Light => "Light",
            ThemePreference.Dark => "Dark",
            ThemePreference.Auto => "Use system default (Auto)",
            _ => value?.ToString() ?? string.Empty
        };
    }

    /// <summary>
    /// Must match the labels in Convert exactly; any other text returns Binding.DoNothing, which
    /// leaves the source value unchanged.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value switch
        {
            "Light" => ThemePreference.Light,
            "Dark" => ThemePreference.Dark,
            "Use system default (Auto)" => ThemePreference.Auto,
            _ => Binding.DoNothing
        };
    }
}
