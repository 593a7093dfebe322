using System.Data.Common;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;

namespace NormeRex.G3.Trolley.Services.Database;

/// <summary>
/// Normalizes and validates pasted SQL Server connection text (including DatabaseManager appsettings format).
/// </summary>
public static partial class ConnectionStringHelper
{
    /// <summary>
    /// Fallback for the appsettings line when it is not valid JSON even after wrapping in braces,
    /// such as single quotes or unescaped backslashes.
    /// </summary>
    [GeneratedRegex(@"^\s*[""']default[""']\s*:\s*[""'](?<connection>.+)[""']\s*$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase)]
    private static partial Regex DatabaseManagerWrapperRegex();

    /// <summary>
    /// Accepts a raw connection string or DatabaseManager appsettings text
    /// (e.g. <c>"default": "Data Source=...;Initial Catalog=..."</c>) and returns the connection string value.
    /// Collapses mistaken doubled backslashes in named-instance server names (<c>HOST\\INSTANCE</c> → <c>HOST\INSTANCE</c>).
    /// </summary>
    public static string NormalizePastedText(string text)
    {
        var cleaned = text.Trim();
        if (string.IsNullOrWhiteSpace(cleaned))
        {
            return cleaned;
        }

        // JSON parsing comes first because it unescapes the value; the regex keeps escapes as
        // typed, which the backslash repair then handles.
        if (TryReadDatabaseManagerConnectionString(cleaned, out var connectionString))
        {
            cleaned = connectionString;
        }
        else
        {
            var match = DatabaseManagerWrapperRegex().Match(cleaned);
            if (match.Success)
            {
                cleaned = match.Groups["connection"].Value;
            }
        }

        // Runs on every result, including a plain connection string that matched neither form.
        return NormalizeNamedInstanceDataSource(cleaned);
    }

    private static bool TryReadDatabaseManagerConnectionString(string text, out string connectionString)
    {
        if (TryReadJsonConnectionString(text, out connectionString))
        {
            return true;
        }

        // Wraps a bare "default": "..." line into an object; without a colon the text cannot be a
        // property and is not parsed again.
        return text.Contains(':') && TryReadJsonConnectionString("{" + text + "}", out connectionString);
    }

    private static bool TryReadJsonConnectionString(string json, out string connectionString)
    {
        connectionString = string.Empty;

        try
        {
            // A root that is an array or number is neither a string nor an object, so it is not
            // read as a connection string.
            using var document = JsonDocument.Parse(json);
            if (document.RootElement.ValueKind == JsonValueKind.String)
            {
                var value = document.RootElement.GetString();
                if (string.IsNullOrWhiteSpace(value))
                {
                    return false;
                }

                connectionString = value;
                return true;
            }

            if (document.RootElement.ValueKind == JsonValueKind.Object &&
                document.RootElement.TryGetProperty("default", out var defaultValue) &&
                defaultValue.ValueKind == JsonValueKind.String)
            {
                var value = defaultValue.GetString();
                if (string.IsNullOrWhiteSpace(value))
                {
                    return false;
                }

                connectionString = value;
                return true;
            }
        }
        catch (JsonException)
        {
            // Not JSON — caller may fall back to plain connection string text.
        }

        return false;
    }

    /// <summary>
    /// Repairs <c>Data Source</c> values like <c>HOST\\INSTANCE</c> left over from
    /// mistaken backslash doubling in documentation. Preserves explicit TCP, LocalDB,
    /// and named-pipe forms (<c>np:</c>, <c>\\.\\pipe\\…</c>).
    /// </summary>
    private static string NormalizeNamedInstanceDataSource(string connectionString)
    {
        // Text the builder cannot parse is returned unchanged rather than rejected.
        try
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            var dataSource = builder.DataSource;
            if (!NeedsNamedInstanceBackslashCollapse(dataSource))
            {
                return connectionString;
            }

            var corrected = CollapseNamedInstanceSeparators(dataSource);
            if (corrected == dataSource)
            {
                return connectionString;
            }

            builder.DataSource = corrected;
            // Rebuilding from the builder returns its normalized form of the whole string, not the
            // pasted text with one value edited.
            return builder.ConnectionString;
        }
        catch (Exception ex) when (ex is ArgumentException or FormatException or OverflowException)
        {
            return connectionString;
        }
    }

    private static bool NeedsNamedInstanceBackslashCollapse(string dataSource)
    {
        if (string.IsNullOrEmpty(dataSource) || !dataSource.Contains(@"\\", StringComparison.Ordinal))
        {
            return false;
        }

        // Named-pipe values use backslashes legitimately and are left alone.
        if (dataSource.StartsWith("np:", StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        return !dataSource.Contains(@"\pipe\", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Example: "\\HOST\\\\INST" keeps its leading "\\" and becomes "\\HOST\INST"; the loop repeats
    /// until no doubled backslash remains, so runs of any length collapse to one.
    /// </summary>
    private static string CollapseNamedInstanceSeparators(string dataSource)
    {
        var unc = string.Empty;
        var path = dataSource;
        if (path.StartsWith(@"\\", StringComparison.Ordinal))
        {
            unc = @"\\";
            path = path[2..];
        }

        while (path.Contains(@"\\", StringComparison.Ordinal))
        {
            path = path.Replace(@"\\", @"\", StringComparison.Ordinal);
        }

        return unc + path;
    }
}
