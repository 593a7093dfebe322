namespace ZENSANIA.NormeRex.Common.CommonTypes.Helpers
{
    /// <summary>
    /// Icon of a message box shown on the client.
    /// </summary>
    public enum MessageBoxImage
    {
        None,
        Error,
        Question,
        Warning,
        Information
    }
}
