/*
 * Turns any name into a single path segment: it trims the name, replaces each character the
 * running platform rejects in file names with an underscore, and strips trailing dots and spaces.
 * On Windows "Calc: v1." becomes "Calc_ v1", and a name that ends up empty becomes "_".
 */
namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Produces safe folder and file names on Windows.
/// </summary>
internal static class G2ScriptPathSanitizer
{
    private static readonly char[] InvalidFileNameChars = Path.GetInvalidFileNameChars();

    public static string SanitizeFileName(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return "_";
        }

        var builder = new System.Text.StringBuilder(value.Length);
        foreach (var ch in value.Trim())
        {
            builder.Append(Array.IndexOf(InvalidFileNameChars, ch) >= 0 ? '_' : ch);
        }

        var sanitized = builder.ToString().TrimEnd('.', ' ');
        return string.IsNullOrEmpty(sanitized) ? "_" : sanitized;
    }
}
