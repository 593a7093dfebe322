namespace ZENSANIA.NormeRex.Common.CommonTypes.Helpers
{
    /// <summary>
    /// Buttons of a message box shown on the client.
    /// </summary>
    public enum MessageBoxButton
    {
        OK,
        OKCancel,
        YesNoCancel,
        YesNo
    }
}
