using NormeRex.G3.Trolley.Settings;

namespace NormeRex.G3.Trolley.Services.UI;

/// <summary>Outcome of the settings dialog: whether it was accepted and the chosen values.</summary>
public sealed record SettingsDialogResult(
    bool Accepted,
    ThemePreference ThemePreference,
    int DebuggerAttachTimeoutSeconds);
