namespace ZENSANIA.NormeRex.Common.CommonTypes.Helpers
{
    /// <summary>
    /// The button the user pressed in a message box.
    /// </summary>
    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }
}
