using ThemePreference = NormeRex.G3.Trolley.Settings.ThemePreference;

namespace NormeRex.G3.Trolley.Services.UI;

/// <summary>
/// Shows the editable settings dialog and returns the user's saved values.
/// </summary>
public interface ISettingsDialog
{
    /// <summary>
    /// The current theme and attach timeout seed the dialog. The result holds the values the user
    /// saved.
    /// </summary>
    SettingsDialogResult Show(ThemePreference themePreference, int debuggerAttachTimeoutSeconds);
}
