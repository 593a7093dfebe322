namespace NormeRex.G3.Trolley.Settings;

using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SerializeHelper;

/// <summary>
/// Encapsulates loading and persisting <see cref="Settings"/>.
///
/// The service is the single owner of the user data directory and the settings
/// file inside it. Callers must not reach for <see cref="AppSettingsManager"/>
/// directly or duplicate path or defaulting logic.
/// </summary>
public interface ISettingsService
{
    /// <summary>
    /// Raised when the underlying settings manager reports a load or save error.
    /// The service always returns a usable settings object regardless.
    /// </summary>
    event EventHandler<ZENSANIA.SerializeHelper.AppSettingsManager.AppSettingsErrorEventArgs>? SettingsError;

    /// <summary>
    /// The currently loaded settings. Always non-null: defaults are applied if
    /// nothing was loaded yet or an error occurred.
    /// </summary>
    Settings Current { get; }

    /// <summary>
    /// Loads the settings file into <see cref="Current"/>. Returns
    /// <see cref="Result.Success{T}(T)"/> with the loaded settings (or defaults
    /// if the file is missing or unreadable). The result message describes any
    /// warning that was raised, so callers can surface it without depending on
    /// the raw manager event.
    /// </summary>
    Result<Settings> Load();

    /// <summary>
    /// Persists <see cref="Current"/>. Always returns a result; the underlying
    /// manager reports write errors via <see cref="SettingsError"/> as well as
    /// the returned <see cref="Result"/>.
    /// </summary>
    Result Save();

    /// <summary>
    /// Replaces <see cref="Current"/> with the supplied settings.
    /// </summary>
    Result<Settings> Replace(Settings settings);
}
