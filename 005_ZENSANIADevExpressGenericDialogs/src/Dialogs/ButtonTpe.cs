namespace ZENSANIA.DevExpressGenericDialogs.Dialogs;

/// <summary>
///     Keyboard role of a custom button.
/// </summary>
public enum ButtonTpe
{
    /// <summary>No keyboard role.</summary>
    Default,

    /// <summary>Pressed by Enter.</summary>
    Enter,

    /// <summary>Pressed by Escape.</summary>
    Cancel
}
