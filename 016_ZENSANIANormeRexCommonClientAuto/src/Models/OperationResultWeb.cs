namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A simple class that that has a successful flag and a message for further detail.
    /// </summary>
    [DataContract]
    [KnownType(typeof(OperationFailType))]
    public class OperationResultWeb
    {
        /// <summary>
        /// <c>true</c> if the operation was successful, otherwise <c>false</c>.
        /// </summary>
        [DataMember]
        public bool Successful { get; set; }

        /// <summary>
        /// Short message for the end user that describes the reason why the operation could not be completed. Do not use any butry and/or technical
        /// data stuff. This should be able to be shown to an inexperienced end user.
        /// </summary>
        [DataMember]
        public string ShortMessage { get; set; }

        /// <summary>
        /// detailed message of the operation result
        /// </summary>
        [DataMember]
        public string DetailedMessage { get; set; }

        /// <summary>
        /// Translator message for the fault
        /// </summary>
        [DataMember]
        public string TranslatorTerm { get; set; }

        /// <summary>
        /// <see cref="T:System.Exception"/> object if one was throws by an inner code segment.
        /// </summary>
        [DataMember]
        public Exception Exception { get; set; }

        /// <summary>
        /// Should the exception be thrown after logging or should it be swallowed up?
        /// </summary>
        [DataMember]
        public bool ThrowException { get; set; }

        /// <summary>
        /// Denotes our operation types for fail reasons.
        /// </summary>
        [DataMember]
        public OperationFailType OperationFailType { get; set; }

        /// <summary>
        /// Elapsed time of the operation in milliseconds, as passed to the constructors; zero when
        /// none was given.
        /// </summary>
        [DataMember]
        public long ProcessingTime { get; set; }

        /// <summary>
        /// Parameterless constructor for serializers. A new result starts out successful, so a
        /// failure must be set explicitly.
        /// </summary>
        public OperationResultWeb()
        {
            this.Successful = true;
        }

        /// <summary>
        /// Successful result that only records how long the operation took.
        /// </summary>
        public OperationResultWeb(long elapsedMilliseconds = 0)
        {
            this.Successful = true;
            this.ProcessingTime = elapsedMilliseconds;
        }

        /// <summary>
        /// Successful result with optional messages. Successful stays true whatever texts are
        /// passed, so this constructor cannot report a failure.
        /// </summary>
        public OperationResultWeb(
            long elapsedMilliseconds = 0, 
            string shortMessage = null, 
            string detailedMessage = null, 
            string translatorTerm = null,
            OperationFailType failType = OperationFailType.NoError)
        {
            this.ProcessingTime = elapsedMilliseconds;
            this.Successful = true;
            this.ShortMessage = shortMessage;
            this.DetailedMessage = detailedMessage;
            this.TranslatorTerm = translatorTerm;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationResultWeb"/> class.
        /// </summary>
        /// <param name="successful">if set to <c>true</c> then the operation result was successful.</param>
        /// <param name="shortMessage">A message to be shown to the end user that expalains the exceptional situation.</param>
        /// <param name="detailedMessage">detailed message of the operation result</param>
        /// <param name="translatorTerm">Translator message for the fault</param>
        /// <param name="failType">Type of the fails.</param>
        public OperationResultWeb(bool successful, string shortMessage, long elapsedMilliseconds = 0, string detailedMessage = null, string translatorTerm = null, Exception exception = null, OperationFailType failType = OperationFailType.NoError)
        {
            // Only this constructor lets the caller choose the success flag together with the
            // messages and the exception.
            this.ProcessingTime = elapsedMilliseconds;
            this.Successful = successful;
            this.ShortMessage = shortMessage;
            this.DetailedMessage = detailedMessage;
            this.TranslatorTerm = translatorTerm;
            this.Exception = exception;
            this.OperationFailType = failType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationResultWeb"/> class.
        /// </summary>
        /// <param name="exception">Initializes an <see cref="OperationResultWeb"/> object with an exception.</param>
        public OperationResultWeb(Exception exception, long elapsedMilliseconds = 0, bool throwException = false, OperationFailType failType = OperationFailType.NoError)
        {
            // Wrapping an exception always marks the result as failed. ThrowException tells the
            // receiver whether to rethrow after logging.
            this.Exception = exception;
            this.ProcessingTime = elapsedMilliseconds;
            this.ThrowException = throwException;
            this.OperationFailType = failType;
            this.Successful = false;
            
            // Both messages come from the innermost exception so the root cause is shown, not a
            // wrapper. With a null exception ShortMessage is null and DetailedMessage is only
            // "\n".
            Exception theInnerException = this.GetMostInnerException();
            this.ShortMessage = theInnerException?.Message;
            this.DetailedMessage = theInnerException?.Message + "\n" + theInnerException?.StackTrace;
        }

        /// <summary>
        /// Initializes an instance of the <see cref="OperationResultWeb"/> class.
        /// </summary>
        /// <param name="failType">Assigns a fail type to the operation.</param>
        public OperationResultWeb(OperationFailType failType, long elapsedMilliseconds = 0, string shortMessage = null, string detailedMessage = null, string translatorTerm = null, Exception exception = null)
        {
            // A fail type always means failure.
            this.OperationFailType = failType;
            this.ProcessingTime = elapsedMilliseconds;
            this.Exception = exception;
            this.Successful = false;
            // The message is picked in this order: the base exception's message, then
            // shortMessage, then generated text. For example, with no exception or message the
            // text is "Operation failed due to " followed by the enum name.
            this.ShortMessage = exception?.GetBaseException().Message ?? shortMessage ?? "Operation failed due to " + failType;
            // Message and stack trace are joined by a newline. Without an exception this is only
            // the newline.
            this.DetailedMessage = exception?.GetBaseException().Message + "\n" + exception?.GetBaseException().StackTrace;
        }

        /// <summary>
        /// Searches for innermost exception in the case multiple exceptions are nested.
        /// </summary>
        /// <returns>Returns an exception in case there is one.</returns>
        public Exception GetMostInnerException()
        {
            // There is nothing to unwrap without an exception.
            if (this.Exception == null)
            {
                return null;
            }

            var tempException = this.Exception;
            
            // Walks the InnerException chain to its end. For A wrapping B wrapping C, this returns
            // C.
            while (tempException.InnerException != null)
            {
                tempException = tempException.InnerException;
            }

            return tempException;
        }
    }
}
