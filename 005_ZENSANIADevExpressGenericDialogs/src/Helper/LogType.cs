namespace ZENSANIA.DevExpressGenericDialogs.Helper;

/// <summary>
///     Type of a <see cref="LogEntry"/>.
/// </summary>
public enum LogType
{
    Neutral,
    Debug,
    Success,
    Warning,
    Error
}
