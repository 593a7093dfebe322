using ThemePreference = NormeRex.G3.Trolley.Settings.ThemePreference;

namespace NormeRex.G3.Trolley.Services.UI;

/// <summary>
/// Shows the bundled help pages without leaking WebView2 types past the UI layer.
/// </summary>
public interface IHelpBrowser
{
    /// <summary>
    /// The theme is passed in on each call, so the help pages follow the current setting.
    /// </summary>
    void Show(ThemePreference themePreference);
}
