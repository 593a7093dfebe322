namespace ZENSANIA.NormeRex.Common.DataTransferObjects.Parameters
{
    /// <summary>
    /// One message of a <see cref="CheckResult"/>.
    /// </summary>
    public class CheckResultMessage
    {
        /// <summary>
        /// Severity of the message.
        /// </summary>
        public CheckResultType Type { get; set; }

        /// <summary>
        /// Message text.
        /// </summary>
        public string Text { get; set; }
    }
}
