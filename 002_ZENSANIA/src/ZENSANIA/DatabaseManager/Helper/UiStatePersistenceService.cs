/*
 * Keeps per-area string key/value UI settings in memory and persists them as a JSON file. Every
 * member takes the same lock, so calls from different threads see a consistent state. GetValue and
 * SetValue work only on memory, so changes reach disk only when Save is called. Load replaces the
 * memory from the file and falls back to an empty state when the file is missing or unreadable.
 * Clear empties both memory and the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.SerializeHelper.Serializers;

namespace ZENSANIA.DatabaseManager.Helper;

/// <summary>
///     Threaded, synchronous read/write semantics for main-window UI state.
/// </summary>
public class UiStatePersistenceService : IUiStatePersistenceService
{
    private readonly string _filePath;
    private readonly object _lock = new();
    private UiState _uiState = new();

    /// <param name="filePath">Full path to JSON file (e.g. StaticAppSettings.AppSettingsFolder/UiState.json).</param>
    public UiStatePersistenceService(string filePath)
    {
        _filePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
    }

    /// <summary>
    /// Uses UiState.json in the application settings folder.
    /// </summary>
    public UiStatePersistenceService() : this(Path.Combine(StaticAppSettings.AppSettingsFolder, "UiState.json"))
    {
    }

    /// <summary>
    /// Memory is reset even if deleting the file fails, because the error is swallowed.
    /// </summary>
    public void Clear()
    {
        lock (_lock)
        {
            _uiState = new UiState();
            try
            {
                if (File.Exists(_filePath))
                    File.Delete(_filePath);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }


    /// <summary>
    /// A missing area, missing properties or missing key all yield defaultValue. Property
    /// dictionaries created by SetValue compare keys ignoring case.
    /// </summary>
    public string? GetValue(UiStateArea area, string key, string? defaultValue = null)
    {
        if (key == null)
            throw new ArgumentNullException(nameof(key));

        lock (_lock)
        {
            if (_uiState?.Windows != null && _uiState.Windows.TryGetValue(area, out WindowState? windowState) &&
                windowState?.Properties != null && windowState.Properties.TryGetValue(key, out string? value))
                return value;

            return defaultValue;
        }
    }

    public void Load()
    {
        lock (_lock)
        {
            if (!File.Exists(_filePath))
            {
                _uiState = new UiState();
                return;
            }

            try
            {
                // A failed Result and a thrown exception are treated the same way. Both leave an
                // empty state, and Load never propagates the error.
                Result<UiState> result = JsonSerializer.Deserialize<UiState>(_filePath);
                if (result is { Successful: true, Value: not null })
                    _uiState = result.Value;
                else
                    _uiState = new UiState();
            }
            catch (Exception)
            {
                _uiState = new UiState();
            }
        }
    }

    public void Save()
    {
        lock (_lock)
        {
            if (_uiState == null)
                return;

            try
            {
                // Creates the target folder first so the first save into a new settings folder can
                // succeed. Write errors are dropped, and the in-memory state is kept.
                string? dir = Path.GetDirectoryName(_filePath);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                JsonSerializer.SerializeToFile(_uiState, _filePath);
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    public void SetValue(UiStateArea area, string key, string? value)
    {
        if (key == null)
            throw new ArgumentNullException(nameof(key));

        lock (_lock)
        {
            _uiState ??= new UiState();
            _uiState.Windows ??= new Dictionary<UiStateArea, WindowState>();
            if (!_uiState.Windows.TryGetValue(area, out WindowState? windowState))
            {
                windowState = new WindowState();
                _uiState.Windows[area] = windowState;
            }

            // A null value deletes the key. For example, after SetValue(area, "Width", null),
            // GetValue returns its default for "Width".
            windowState.Properties ??= new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (value == null)
                windowState.Properties.Remove(key);
            else
                windowState.Properties[key] = value;
        }
    }
}
