/*
 * Dialog result for failure: each constructor either sets Successful to false itself or passes
 * false to the DialogResult base constructor, with an optional message, details, an
 * OperationResult or an exception. throwException defaults to false and is forwarded together with
 * the exception.
 */
namespace ZENSANIA.DataTransfer.DTO.Common
{
    using System;
    using System.Text.Json.Serialization;

    [Serializable]
    public class DialogError<T> : DialogResult<T>
    {
        public DialogError()
        {
            Successful = false;
        }

        public DialogError(OperationResult operationResult)
            : base(operationResult, false)
        {
        }

        public DialogError(string message)
        {
            Successful = false;
            ShortMessage = message;
        }

        public DialogError(string message, string details)
        {
            Successful = false;
            ShortMessage = message;
            DetailedMessage = details;
        }

        public DialogError(Exception exception, bool throwException = false)
            : base(exception, throwException, false)
        {
        }
    }
}
