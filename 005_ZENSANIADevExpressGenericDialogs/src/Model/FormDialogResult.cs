namespace ZENSANIA.DevExpressGenericDialogs.Model;

/// <summary>
///     Result of a form dialog closed by one of its custom buttons.
/// </summary>
public enum FormDialogResult
{
    None,
    Ok,
    Cancel,
    Yes,
    No
}
