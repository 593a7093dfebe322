using ZENSANIA.DataTransfer;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.Common
{
    /// <summary>
    /// Result of a dialog: a value, an error, or a cancellation flag set alongside either.
    /// </summary>
    [Serializable]
    public class DialogResult<T> : Result<T>
    {
        /// <summary>
        /// Returns true if a user dismissed or cancelled the dialog
        /// <remarks>
        /// Consumer must not treat the operation result value as valid if the dialog was cancelled, its value considered UNDEFINED.
        /// </remarks>
        /// </summary>
        [DataMember]
        public bool Cancelled { get; set; }

        #region constructors

        public DialogResult() { }
        public DialogResult(T value, bool cancelled = false) : base(value)
        {
            Cancelled = cancelled;
        }
        public DialogResult(OperationResult op, bool cancelled = false) : base(op)
        {
            Cancelled = cancelled;
        }
        public DialogResult(Exception exception, bool throwException = false, bool cancelled = false) : base(exception, throwException)
        {
            Cancelled = cancelled;
        }

        #endregion

        /// <summary>
        /// Error is filled only for DialogError instances; a failed plain DialogResult deconstructs
        /// with a null error.
        /// </summary>
        public void Deconstruct(out Error error, out T value, out bool cancelled)
        {
            error = this is DialogError<T>
                ? new Error(this)
                : null;
            value = Value;
            cancelled = Cancelled;
        }
        /// <summary>
        /// Returning a bare value, Error or exception from a method yields a success or error
        /// result without cancellation.
        /// </summary>
        public static implicit operator DialogResult<T>(T value) => new DialogOk<T>(value);
        public static implicit operator DialogResult<T>(Error err) => new DialogError<T>(err);
        public static implicit operator DialogResult<T>(System.Exception e) => new DialogError<T>(e);
    }

    /// <summary>
    /// Used to signal a successful dialog result
    /// </summary>
    [Serializable]
    public class DialogOk<T> : DialogResult<T>
    {
        #region constructors

        public DialogOk() { }
        public DialogOk(T value) : base(value)
        {}
        /// <summary>
        /// Uses the base parameterless constructor and then sets the value, unlike the single-value
        /// constructor.
        /// </summary>
        public DialogOk(T value, string message)
        {
            this.Value = value;
            this.ShortMessage = message;
        }
        public DialogOk(T value, string message, string details)
        {
            this.Value = value;
            this.ShortMessage = message;
            this.DetailedMessage = details;
        }

        #endregion
    }
}
