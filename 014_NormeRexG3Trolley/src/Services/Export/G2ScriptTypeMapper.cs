/*
 * Maps a trimmed type code to a folder name: blank codes give Unknown, listed codes give their
 * mapped name, and any other code gives itself, so " 7 " gives 7.
 */
namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Maps STAMM_SCRIPTS.TYP values to a readable folder name.
/// </summary>
public static class G2ScriptTypeMapper
{
    private static readonly Dictionary<string, string> TypeFolderNames = new(StringComparer.Ordinal)
    {
        ["0"] = "Unknown",
        ["1"] = "Konfigurator",
        ["2"] = "Baustein",
        ["3"] = "ProgrammEreignis",
        ["4"] = "Werkzeugpalette",
        ["5"] = "Snippet",
    };

    public static string ToFolderName(string? typeCode)
    {
        var key = (typeCode ?? string.Empty).Trim();
        if (key.Length == 0)
        {
            return "Unknown";
        }

        return TypeFolderNames.TryGetValue(key, out var name) ? name : key;
    }
}
