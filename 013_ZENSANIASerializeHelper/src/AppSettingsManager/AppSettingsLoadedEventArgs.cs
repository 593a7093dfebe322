using ZENSANIA.DataTransfer.DTO.Common;
using System;

namespace ZENSANIA.SerializeHelper.AppSettingsManager;

/// <summary>
/// Provides data for the <see cref="AppSettingsManager{T}.SettingsLoaded"/> event.
/// </summary>
/// <typeparam name="T">Settings type managed by <see cref="AppSettingsManager{T}"/>.</typeparam>
/// <param name="settings">Loaded settings object.</param>
/// <param name="wasCreatedFromDefaults">
/// Indicates whether <paramref name="settings"/> was created from default values.
/// <c>true</c> when no existing settings file was found; <c>false</c> when loaded from existing file.
/// </param>
/// <param name="result">Load result metadata.</param>
public sealed class AppSettingsLoadedEventArgs<T>(T settings, bool wasCreatedFromDefaults, Result<T> result) : EventArgs where T : class
{
    /// <summary>
    /// Gets the loaded settings.
    /// </summary>
    public T Settings { get; } = settings;

    /// <summary>
    /// Gets whether settings were auto-created from defaults.
    /// </summary>
    public bool WasCreatedFromDefaults { get; } = wasCreatedFromDefaults;

    /// <summary>
    /// The same result the load returned; for created defaults it carries the message that the file
    /// was missing.
    /// </summary>
    public Result<T> Result { get; } = result;
}
