/*
 * Keeps a single help window: showing it again activates the open one instead of making a second.
 * All window work runs on the dispatcher.
 */
using System.Windows;
using NormeRex.G3.Trolley.Settings;

namespace NormeRex.G3.Trolley.Services.UI;

public sealed class HelpBrowserService : IHelpBrowser
{
    private HelpWindow? _window;

    public void Show(ThemePreference themePreference)
    {
        Application? app = Application.Current;
        if (app?.Dispatcher is not { } dispatcher)
        {
            throw new InvalidOperationException("Help requires a running WPF application.");
        }

        dispatcher.Invoke(() =>
        {
            if (_window != null)
            {
                _window.Activate();
                return;
            }

            _window = new HelpWindow(themePreference)
            {
                Owner = Application.Current?.MainWindow
            };

            // Clearing the field on close lets the next call create a fresh window with the theme
            // passed then.
            _window.Closed += (_, _) => _window = null;
            _window.Show();
        });
    }
}
