namespace NormeRex.G3.Trolley.Settings;

public static class StaticAppSettings
{
    /// <summary>
    /// Environment variable that overrides the directory containing the user settings.
    /// </summary>
    public const string SettingsDirectoryEnvironmentVariable = "TROLLEY_SETTINGS_DIR";

    /// <summary>
    /// Settings file version, used when upgrading settings upon a new
    /// application version.
    /// </summary>
    public static int AppVersion => 3;

    /// <summary>
    /// Service that owns the settings lifecycle. The settings always come from
    /// (and are persisted to) the settings file through this service.
    /// </summary>
    public static ISettingsService? SettingsService { get; set; }

    /// <summary>
    /// Settings that are needed for authentication etc.
    /// </summary>
    public static Settings? Settings
    {
        // Null until SettingsService is assigned.
        get => SettingsService?.Current;
        set
        {
            // A null value is ignored, and without a service the assignment is dropped. The result
            // of Replace is discarded, so a failed write is not reported here.
            if (value is not null)
            {
                SettingsService?.Replace(value);
            }
        }
    }

    /// <summary>
    /// Persist the current settings to the settings file.
    /// </summary>
    public static void SaveSettings()
    {
        SettingsService?.Save();
    }

    /// <summary>
    /// Application settings folder
    /// </summary>
    public static string AppSettingsFolder
    {
        get
        {
            var overridePath = Environment.GetEnvironmentVariable(SettingsDirectoryEnvironmentVariable);

            // A blank or whitespace variable falls back to the roaming application data folder.
            if (!string.IsNullOrWhiteSpace(overridePath))
            {
                return overridePath;
            }

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "ZENSANIA", "NormeRex.G3.Trolley");
        }
    }
}
