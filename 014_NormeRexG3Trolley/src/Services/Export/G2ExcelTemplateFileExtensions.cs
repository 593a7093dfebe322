/*
 * Checks a database file extension against a fixed set of Excel suffixes and formats accepted ones
 * for export file names.
 */
namespace NormeRex.G3.Trolley.Services.Export;

/// <summary>
/// Identifies supported Excel template file extensions.
/// </summary>
internal static class G2ExcelTemplateFileExtensions
{
    private static readonly HashSet<string> ExcelExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ".xls", ".xlsx", ".xlsm", ".xlsb", ".xlt", ".xltx", ".xltm",
    };

    /// <summary>
    /// Trims the value and adds a leading dot when it is missing, then checks it against the set
    /// ignoring case. The trimmed spelling is kept, so " XLSX " yields ".XLSX". Null or whitespace
    /// input returns false.
    /// </summary>
    public static bool TryNormalize(string? fileExtension, out string normalizedExtension)
    {
        normalizedExtension = string.Empty;
        if (string.IsNullOrWhiteSpace(fileExtension))
        {
            return false;
        }

        var trimmed = fileExtension.Trim();
        if (!trimmed.StartsWith(".", StringComparison.Ordinal))
        {
            trimmed = "." + trimmed;
        }

        if (!ExcelExtensions.Contains(trimmed))
        {
            return false;
        }

        normalizedExtension = trimmed;
        return true;
    }

    /// <summary>
    /// Uppercase extension for export file names (e.g. <c>.xlsx</c> → <c>XLSX</c>).
    /// </summary>
    public static string ToExportExtension(string normalizedExtension) =>
        normalizedExtension.TrimStart('.').ToUpperInvariant();
}
