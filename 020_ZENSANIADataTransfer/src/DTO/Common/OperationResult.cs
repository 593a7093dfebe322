/*
 * Outcome record shared across operations: a success flag, short and detailed messages, an
 * optional serialized exception, a fail reason and log entries. Constructors cover the success,
 * message, fail-reason and exception cases, and ToString, GetException, GetMostInnerException and
 * ThrowIfNotSuccessful turn a stored outcome back into text or exceptions.
 */
namespace ZENSANIA.DataTransfer.DTO.Common
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Text.Json.Serialization;

    [Serializable]
    [DataContract(Namespace = "OperationResult")]
    public class OperationResult
    {
        [DataMember]
        public string DetailedMessage { get; set; }

        [DataMember]
        public ExceptionDto ExceptionDto { get; set; }

        [DataMember]
        public OperationFailReason? OperationFailReason { get; set; }

        [DataMember]
        public string ShortMessage { get; set; }

        [DataMember]
        public bool Successful { get; set; }

        [DataMember]
        public bool ThrowException { get; set; }

        [DataMember]
        public List<LogEntry> LogEntries { get; set; }

        /// <summary>
        /// Defaults to success; constructors that chain through this() start from that value, and
        /// the ones that do not chain set Successful themselves.
        /// </summary>
        public OperationResult()
        {
            Successful = true;
        }

        public OperationResult(List<LogEntry> logEntries)
            : this()
        {
            LogEntries = logEntries;
        }

        public OperationResult(bool successful, List<LogEntry> logEntries = null)
            : this()
        {
            Successful = successful;
            LogEntries = logEntries;
        }

        /// <summary>
        /// Sets the messages but keeps Successful true from this(), so a message alone does not
        /// mark failure.
        /// </summary>
        public OperationResult(string shortMessage, string detailedMessage = null, List<LogEntry> logEntries = null)
            : this()
        {
            ShortMessage = shortMessage;
            DetailedMessage = detailedMessage;
            LogEntries = logEntries;
        }

        public OperationResult(OperationFailReason operationFailReason, List<LogEntry> logEntries = null)
        {
            Successful = false;
            OperationFailReason = operationFailReason;
            LogEntries = logEntries;
        }

        public OperationResult(bool successful, string shortMessage, string detailedMessage = null, Exception exception = null, List<LogEntry> logEntries = null)
        {
            Successful = successful;
            ShortMessage = shortMessage;
            DetailedMessage = detailedMessage;
            if (exception != null)
            {
                ExceptionDto = new ExceptionDto(exception);
            }

            LogEntries = logEntries;
        }

        /// <summary>
        /// ShortMessage and DetailedMessage come from the base (innermost) exception, while
        /// ExceptionDto keeps the whole chain from the outer one. A null exception gives an empty
        /// DTO, a null ShortMessage and a DetailedMessage of just a newline.
        /// </summary>
        public OperationResult(Exception exception, bool throwException = false, List<LogEntry> logEntries = null)
        {
            ExceptionDto = new ExceptionDto(exception);
            ThrowException = throwException;
            Successful = false;
            ShortMessage = exception?.GetBaseException().Message;
            DetailedMessage = exception?.GetBaseException().Message + "\n" + exception?.GetBaseException().StackTrace;
            LogEntries = logEntries;
        }

        /// <summary>
        /// Appends the detailed text after a blank line only when it is not blank, e.g. "Save
        /// failed" with "Disk full" gives "Save failed\n\nDisk full".
        /// </summary>
        public override string ToString()
        {
            var message = ShortMessage;
            if (!string.IsNullOrWhiteSpace(this.DetailedMessage))
            {
                message += "\n\n" + this.DetailedMessage;
            }

            return message;
        }

        public Exception GetException()
        {
            return this.ExceptionDto?.GetException();
        }

        /// <summary>
        /// Follows InnerException links to the last one; returns the top DTO itself when it has no
        /// inner exception, and null when there is no DTO.
        /// </summary>
        public ExceptionDto GetMostInnerException()
        {
            if (this.ExceptionDto == null)
            {
                return null;
            }

            var ex = this.ExceptionDto;
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
            }

            return ex;
        }

        /// <summary>
        /// Throws only on failure: without a DTO the two messages form the exception text; with a
        /// DTO and a ShortMessage the DTO's message becomes the inner exception; otherwise the
        /// DTO's message alone is thrown.
        /// </summary>
        public void ThrowIfNotSuccessful()
        {
            if (Successful)
            {
                return;
            }

            if (this.ExceptionDto == null)
            {
                throw new Exception(ShortMessage + " \n\n " + DetailedMessage);
            }

            if (ShortMessage != null)
            {
                throw new Exception(
                    ShortMessage + " \n\n " + DetailedMessage,
                    new Exception(this.ExceptionDto.Message));
            }

            throw new Exception(this.ExceptionDto.Message);
        }
    }
}
