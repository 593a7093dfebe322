namespace ZENSANIA.NormeRex.Common.DataTransferObjects.Parameters
{
    /// <summary>
    /// Severity of a <see cref="CheckResultMessage"/>.
    /// </summary>
    public enum CheckResultType
    {
        Information,
        Warning,
        Error
    }
}
