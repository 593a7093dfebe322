namespace ZENSANIA.DevExpressGenericDialogs.Dialogs;

/// <summary>
///     Icon of a result info dialog.
/// </summary>
public enum IconType
{
    /// <summary>Chosen from the result.</summary>
    Auto,

    /// <summary>No icon.</summary>
    None
}
