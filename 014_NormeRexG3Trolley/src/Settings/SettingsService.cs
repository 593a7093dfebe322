using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SerializeHelper.AppSettingsManager;
using ZENSANIA.SerializeHelper.Serializers;
using System.Threading;
using System.Threading.Tasks;

namespace NormeRex.G3.Trolley.Settings;

/// <summary>
/// Owns the application settings lifecycle on top of
/// <see cref="AppSettingsManager{TSettings}"/>. The service loads the settings
/// synchronously and performs any version migration.
/// </summary>
public sealed class SettingsService : ISettingsService
{
    private readonly AppSettingsManager<Settings> _manager;
    private bool _disposed;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="settingsDirectory">The directory containing the settings file.</param>
    /// <param name="fileName">The settings file name.</param>
    /// <exception cref="ArgumentException">Thrown when no settings directory is provided.</exception>
    public SettingsService(string settingsDirectory, string fileName = "Settings")
    {
        if (string.IsNullOrWhiteSpace(settingsDirectory))
        {
            throw new ArgumentException("Settings directory must be provided", nameof(settingsDirectory));
        }

        _manager = new AppSettingsManager<Settings>(
            settingsDirectory,
            SettingsSerializationFormat.Json,
            fileName,
            options =>
            {
                // Loading is left to Load so that migration can run straight after reading the
                // file.
                options.AutoLoadEnabled = false;
                options.AutoSaveEnabled = true;
                options.BackupsEnabled = true;
                options.BackupDirectory = Path.Combine(settingsDirectory, "SettingsBackup");
                // At most 25 backups are kept in the SettingsBackup folder next to the settings
                // file.
                options.BackupRetention = 25;
                // A fresh default file already carries the current version, so Migrate leaves it
                // unchanged.
                options.CreateDefault = () => new Settings { AppVersion = StaticAppSettings.AppVersion };
            });

        _manager.SettingsError += OnManagerSettingsError;
    }

    #region ISettingsService Members

    /// <summary>
    /// Is fired whenever the underlying settings manager reports a settings error.
    /// </summary>
    public event EventHandler<AppSettingsErrorEventArgs>? SettingsError;

    /// <summary>
    /// Get the current settings instance.
    /// </summary>
    public Settings Current => _manager.Current;

    /// <summary>
    /// Load the settings from disk and migrate persisted settings if required.
    /// </summary>
    public Result<Settings> Load()
    {
        // Load runs on a thread pool thread and is waited on, so the caller gets the result
        // synchronously.
        var result = Task.Run(() => _manager.Load()).GetAwaiter().GetResult();

        // Migration only runs on a successful load, and the file is saved only when a step reports
        // a change.
        if (result.Successful && SettingsMigration.Migrate(_manager.Current))
        {
            _manager.Save();
        }

        return result;
    }

    /// <summary>
    /// Persist the current settings to disk.
    /// </summary>
    public Result Save()
    {
        return _manager.Save();
    }

    /// <summary>
    /// Replace the current settings with the provided instance, persist it,
    /// then also refreshes memory
    /// </summary>
    public Result<Settings> Replace(Settings settings)
    {
        if (settings is null)
        {
            return new Error<Settings>("Settings instance must be provided");
        }

        // The incoming instance goes straight to the file path instead of replacing Current, and
        // Current is then reloaded from that file.
        var saveResult = JsonSerializer.SerializeToFile(settings, _manager.SettingsFilePath);
        if (!saveResult.Successful)
        {
            // On a failed write, Current and the file keep their previous values.
            return new Error<Settings>(saveResult);
        }
        
        // Do not clutter memory with incoming dialog's copy of the settings
        return Task.Run(() => _manager.Load(CancellationToken.None)).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Dispose the service and underlying settings manager.
    /// </summary>
    public void Dispose()
    {
        // A second Dispose call returns early, so the manager is disposed only once.
        if (_disposed)
        {
            return;
        }

        _disposed = true;
        // Unsubscribed before disposing so no manager error reaches subscribers afterwards.
        _manager.SettingsError -= OnManagerSettingsError;
        _manager.Dispose();
    }

    #endregion

    /// <summary>
    /// The settings error event of the manager is forwarded to the subscribed parties
    /// This way, window layout and other settings handling code doesn't have to notice
    /// events from two sources, but just take them from the ISettingsService.
    /// </summary>
    /// <param name="sender">The settings manager.</param>
    /// <param name="e">The error event arguments.</param>
    private void OnManagerSettingsError(object? sender,
        AppSettingsErrorEventArgs e)
    {
        // The service becomes the sender, so subscribers see a single event source.
        SettingsError?.Invoke(this, e);
    }
}
