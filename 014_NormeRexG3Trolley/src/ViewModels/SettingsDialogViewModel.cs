using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using NormeRex.G3.Trolley.Settings;
using NormeRex.G3.Trolley.UI;

namespace NormeRex.G3.Trolley.ViewModels;

/// <summary>
/// View-model backing <c>SettingsDialog</c>. Holds the in-flight theme preference
/// plus the debugger-attach timeout (seconds). The OK / Cancel buttons are wired
/// to commands so the dialog body stays XAML-only and the view-model can be
/// exercised independently of the WPF visual tree. A negative timeout is reset to
/// the initial value when OK is pressed and the dialog stays open; a valid zero
/// remains available for immediate remote-debugger registration.
/// </summary>
public sealed partial class SettingsDialogViewModel : ObservableObject
{
    /// <summary>The theme picker options.</summary>
    public IReadOnlyList<ThemePreference> ThemePreferenceOptions { get; } =
    [
        ThemePreference.Light,
        ThemePreference.Dark,
        ThemePreference.Auto,
    ];

    private readonly int _initialDebuggerAttachTimeoutSeconds;

    public SettingsDialogViewModel(ThemePreference themePreference, int debuggerAttachTimeoutSeconds)
    {
        // Assigning through the generated property runs OnThemePreferenceChanged, so the theme is
        // applied as soon as the dialog model is built, whenever the value differs from the field
        // default.
        ThemePreference = themePreference;
        // Kept separately so OK can restore it after a negative entry; later edits never change
        // it.
        _initialDebuggerAttachTimeoutSeconds = debuggerAttachTimeoutSeconds;
        DebuggerAttachTimeoutSeconds = debuggerAttachTimeoutSeconds;
    }

    public event EventHandler? Confirmed;

    public event EventHandler? Cancelled;

    [ObservableProperty]
    private ThemePreference _themePreference;

    partial void OnThemePreferenceChanged(ThemePreference value)
    {
        // Applies live while the user picks, app-wide. Cancel does not revert it here, so any
        // restore on Cancel has to come from the subscriber.
        ApplicationTheme.Apply(value);
    }

    [ObservableProperty]
    private int _debuggerAttachTimeoutSeconds;

    [RelayCommand]
    private void Ok()
    {
        // Only negatives are rejected, and zero passes through to Confirmed. Returning without
        // raising Confirmed keeps the dialog open with the reset value shown.
        if (DebuggerAttachTimeoutSeconds < 0)
        {
            DebuggerAttachTimeoutSeconds = _initialDebuggerAttachTimeoutSeconds;
            return;
        }

        Confirmed?.Invoke(this, EventArgs.Empty);
    }

    [RelayCommand]
    private void Cancel()
    {
        Cancelled?.Invoke(this, EventArgs.Empty);
    }
}
