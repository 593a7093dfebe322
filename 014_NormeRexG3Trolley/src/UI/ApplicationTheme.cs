using System.Windows;

using NormeRex.G3.Trolley.Settings;

namespace NormeRex.G3.Trolley.UI;

/// <summary>
/// Applies Fluent theming to the running Trolley application by
/// toggling <see cref="Application.ThemeMode"/>. The runtime's bundled
/// <c>PresentationFramework.Fluent</c> cascades materials, control
/// backgrounds, and brush resources after the call returns.
/// </summary>
public static class ApplicationTheme
{
    /// <summary>
    /// Marshals the call to the UI dispatcher if the caller is on a worker
    /// thread; otherwise applies the change synchronously so the window
    /// picks up new dependency-property values without an extra dispatch.
    /// Does nothing when there is no current application or its dispatcher
    /// is shutting down.
    /// </summary>
    /// <param name="preference">The user's chosen theme preference.</param>
    public static void Apply(ThemePreference preference)
    {
        var app = Application.Current;
        if (app is null)
        {
            return;
        }

        // On the UI thread the change happens before Apply returns, so callers can read the new
        // ThemeMode right away.
        if (app.Dispatcher.CheckAccess())
        {
            ApplyCore(app, preference);
        }
        else if (!app.Dispatcher.HasShutdownStarted)
        {
            // Fire-and-forget. From a worker thread the theme changes only after Apply has
            // returned, and the call is dropped once dispatcher shutdown has begun.
            _ = app.Dispatcher.BeginInvoke(() => ApplyCore(app, preference));
        }
    }

    private static void ApplyCore(Application app, ThemePreference preference)
    {
        // Every value other than Light and Dark, Auto included, maps to System.
        app.ThemeMode = preference switch
        {
            ThemePreference.Light => ThemeMode.Light,
            ThemePreference.Dark => ThemeMode.Dark,
            _ => ThemeMode.System,
        };
    }
}
