// Stand-in for WPF-UI's theme manager: puts a light or dark set of brushes into the application
// resources and gives windows the theme's background.
using System.Windows;
using System.Windows.Media;
using Wpf.Ui.Controls;

namespace Wpf.Ui.Appearance
{
    /// <summary>
    /// Applies the application theme to the resources and to windows.
    /// </summary>
    public static class ApplicationThemeManager
    {
        /// <summary>
        /// Key of the window background brush.
        /// </summary>
        public const string BackgroundBrushKey = "ApplicationBackgroundBrush";

        /// <summary>
        /// Key of the primary text brush.
        /// </summary>
        public const string TextBrushKey = "TextFillColorPrimaryBrush";

        /// <summary>
        /// Applies the theme of the system (the high-contrast/colour settings WPF reports) to the application resources.
        /// </summary>
        public static void ApplySystemTheme()
        {
            ResourceDictionary resources = Application.Current?.Resources;
            if (resources == null)
            {
                return;
            }

            Color window = SystemColors.WindowColor;
            bool dark = (window.R + window.G + window.B) / 3 < 128;
            resources[BackgroundBrushKey] = new SolidColorBrush(dark ? Color.FromRgb(32, 32, 32) : Color.FromRgb(243, 243, 243));
            resources[TextBrushKey] = new SolidColorBrush(dark ? Colors.White : Color.FromRgb(27, 27, 27));
        }

        /// <summary>
        /// Gives a window the theme's background and text colours.
        /// </summary>
        public static void Apply(Window window)
        {
            if (window == null)
            {
                return;
            }

            window.SetResourceReference(System.Windows.Controls.Control.BackgroundProperty, BackgroundBrushKey);
            window.SetResourceReference(System.Windows.Controls.Control.ForegroundProperty, TextBrushKey);
        }
    }

    /// <summary>
    /// Keeps a window in the system theme.
    /// </summary>
    public static class SystemThemeWatcher
    {
        /// <summary>
        /// Applies the system theme to the window and again whenever the system colours change.
        /// </summary>
        public static void Watch(Window window, WindowBackdropType backgroundType = WindowBackdropType.Mica, bool updateAccents = true)
        {
            if (window == null)
            {
                return;
            }

            ApplicationThemeManager.ApplySystemTheme();
            ApplicationThemeManager.Apply(window);
            SystemParameters.StaticPropertyChanged += (_, _) => ApplicationThemeManager.ApplySystemTheme();
        }
    }
}
