using System.Windows;
using Wpf.Ui.Appearance;

namespace ZENSANIA.DatabaseManager.Helper;

public static class WindowThemeHelper
{
    /// <summary>
    ///     Applies the current theme (including Acrylic support) to a Window before it is shown.
    /// </summary>
    public static void PrepareWindow(Window window)
    {
        if (window is null) return;

        ApplicationThemeManager.Apply(window);

        window.Loaded += (_, _) => { ApplicationThemeManager.Apply(window); };
    }
}
