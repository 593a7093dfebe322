using System.Windows;
using NormeRex.G3.Trolley.Settings;
using NormeRex.G3.Trolley.UI;

namespace NormeRex.G3.Trolley;

/// <summary>
/// Loads the settings before the main window is built, because the window's composition root
/// reads StaticAppSettings.SettingsService, then applies the saved theme and opens the window.
/// </summary>
public partial class App : Application
{
    private SettingsService? _settingsService;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        _settingsService = new SettingsService(StaticAppSettings.AppSettingsFolder);
        _settingsService.Load();
        StaticAppSettings.SettingsService = _settingsService;
        ApplicationTheme.Apply(_settingsService.Current.ThemePreference);

        MainWindow = new MainWindow();
        MainWindow.Show();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        // Saves what the session changed, then releases the settings manager.
        _settingsService?.Save();
        _settingsService?.Dispose();
        base.OnExit(e);
    }
}
