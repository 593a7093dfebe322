using ZENSANIA.DatabaseManager.Contracts.Model;

namespace ZENSANIA.DatabaseManager.Helper;

/// <summary>
///     Keeps the UI layout values (window sizes, selections) per area and stores them in a file.
/// </summary>
public interface IUiStatePersistenceService
{
    /// <summary>
    ///     Forgets every value and deletes the file.
    /// </summary>
    void Clear();

    /// <summary>
    ///     Returns the stored value of the key, or <paramref name="defaultValue"/>.
    /// </summary>
    string? GetValue(UiStateArea area, string key, string? defaultValue = null);

    /// <summary>
    ///     Reads the values from the file.
    /// </summary>
    void Load();

    /// <summary>
    ///     Writes the values to the file.
    /// </summary>
    void Save();

    /// <summary>
    ///     Stores a value; null removes the key.
    /// </summary>
    void SetValue(UiStateArea area, string key, string? value);
}
