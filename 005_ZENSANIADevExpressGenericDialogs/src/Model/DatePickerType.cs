namespace ZENSANIA.DevExpressGenericDialogs.Model;

/// <summary>
///     What a date picker edits.
/// </summary>
public enum DatePickerType
{
    Date,
    DateTime,
    Time
}
