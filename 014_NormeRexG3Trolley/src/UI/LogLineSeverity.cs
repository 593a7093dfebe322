namespace NormeRex.G3.Trolley.UI;

/// <summary>
/// Visual severity of a log line. Drives text colour in the Log box.
/// </summary>
public enum LogLineSeverity
{
    /// <summary>
    /// Normal is the default colour used for ordinary log lines.
    /// </summary>
    Normal,
    Success,
    Warning,
    Error
}
