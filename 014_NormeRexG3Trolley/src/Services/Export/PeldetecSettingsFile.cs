using System.Text.Json;

namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Reads the user.settings.json beside the program (the file the WinRAR error message names).
/// </summary>
internal static class PeldetecSettingsFile
{
    public const string FileName = "user.settings.json";

    /// <summary>
    /// The WinRarPath value, or null when the file, the value or valid JSON is missing.
    /// </summary>
    public static string? GetWinRarPath()
    {
        var path = Path.Combine(AppContext.BaseDirectory, FileName);
        if (!File.Exists(path))
        {
            return null;
        }

        try
        {
            using var document = JsonDocument.Parse(File.ReadAllText(path));
            return document.RootElement.ValueKind == JsonValueKind.Object
                && document.RootElement.TryGetProperty("WinRarPath", out var value)
                && value.ValueKind == JsonValueKind.String
                    ? value.GetString()
                    : null;
        }
        catch (Exception ex) when (ex is JsonException or IOException or UnauthorizedAccessException)
        {
            return null;
        }
    }
}
