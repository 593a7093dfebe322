using System.Windows;

namespace ZENSANIA.DevExpressGenericDialogs.Helper;

/// <summary>
///     Extensions for <see cref="FrameworkElement"/>s.
/// </summary>
public static class FrameworkElementExtensions
{
    /// <summary>
    ///     The natural size of an element: measured with unlimited space.
    /// </summary>
    public static Size GetSize(this FrameworkElement element)
    {
        element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        return element.DesiredSize;
    }
}
