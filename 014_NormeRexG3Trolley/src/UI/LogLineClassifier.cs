using System.Text.RegularExpressions;

namespace NormeRex.G3.Trolley.UI;

/// <summary>
/// Classifies Trolley log lines for coloring (used by MainWindow
/// and independently testable without loading the WPF window).
/// </summary>
public static partial class LogLineClassifier
{
    /// <summary>
    /// Strips only a leading [hh:mm:ss] stamp and the whitespace after it, so digits in the stamp
    /// cannot affect token matching.
    /// </summary>
    [GeneratedRegex(@"^\[\d{2}:\d{2}:\d{2}\]\s*", RegexOptions.CultureInvariant)]
    private static partial Regex TimestampPrefixRegex();

    /// <summary>Classifies a log line for coloring; failure and skip-warnings are red.</summary>
    public static LogLineSeverity Classify(string? line)
    {
        // Null, empty and whitespace-only lines get no colour.
        if (string.IsNullOrWhiteSpace(line))
        {
            return LogLineSeverity.Normal;
        }

        // Content is lower-cased invariantly, so every token below must be written in lower case
        // to match.
        var content = TimestampPrefixRegex().Replace(line, string.Empty).ToLowerInvariant();

        // The check order sets precedence: Error over Warning over Success. For example, "passed
        // but no valid data" is Error.
        if (ContainsAny(content, ErrorTokens))
        {
            return LogLineSeverity.Error;
        }

        if (ContainsAny(content, WarningTokens))
        {
            return LogLineSeverity.Warning;
        }

        if (ContainsAny(content, SuccessTokens))
        {
            return LogLineSeverity.Success;
        }

        return LogLineSeverity.Normal;
    }

    /// <summary>Theme key name (e.g., "SystemFillColorCriticalBrush"), or null for Normal.</summary>
    public static string? GetThemeBrushKey(LogLineSeverity severity) => severity switch
    {
        LogLineSeverity.Error => "SystemFillColorCriticalBrush",
        LogLineSeverity.Warning => "SystemFillColorCautionBrush",
        LogLineSeverity.Success => "SystemFillColorSuccessBrush",
        _ => null,
    };

    /// <summary>Hex fallbacks when theme keys are unavailable, or null for Normal.</summary>
    public static string? GetFallbackHex(LogLineSeverity severity) => severity switch
    {
        LogLineSeverity.Error => "#C42B1C",
        LogLineSeverity.Warning => "#9D5D00",
        LogLineSeverity.Success => "#0F7B0F",
        _ => null,
    };

    private static bool ContainsAny(string lowerContent, string[] tokens)
    {
        foreach (var token in tokens)
        {
            // Plain substring match with no word boundaries, so "errors" and "terror" both count
            // as error.
            if (lowerContent.Contains(token, StringComparison.Ordinal))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// "missing" and "not found" turn any line containing them red, even informational ones.
    /// </summary>
    private static readonly string[] ErrorTokens =
    [
        "aborted",
        "failed",
        "failure",
        "error",
        "cannot",
        "could not",
        "invalid",
        "missing",
        "not found",
        "not present",
        "but no valid",
    ];

    /// <summary>
    /// A cancelled operation is a warning, not an error.
    /// </summary>
    private static readonly string[] WarningTokens =
    [
        "warning",
        "cancelled",
    ];

    private static readonly string[] SuccessTokens =
    [
        "successfully",
        "connected to",
        "passed",
    ];
}
