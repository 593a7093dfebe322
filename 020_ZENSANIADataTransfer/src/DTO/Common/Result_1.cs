/*
 * Generic result carrying a Value beside the OperationResult fields, with Ok<T> and Error<T>
 * subclasses. Implicit conversions let a method return a plain value (as Ok<T>), a non-generic
 * Error or an Exception (both as Error<T>), and Deconstruct splits a result into an error and a
 * value for tuple-style handling.
 */
namespace ZENSANIA.DataTransfer.DTO.Common
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class Result<T> : OperationResult
    {
        [DataMember]
        public T Value { get; set; }

        public Result()
        {
        }

        public Result(T value)
        {
            Value = value;
        }

        /// <summary>
        /// Copies the outcome fields but not LogEntries, and resets Value to default; Map relies on
        /// this to change the value type, e.g. a failed Result&lt;int&gt; maps to a failed
        /// Result&lt;string&gt; with a null Value.
        /// </summary>
        public Result(OperationResult op)
        {
            Successful = op.Successful;
            ExceptionDto = op.ExceptionDto;
            ShortMessage = op.ShortMessage;
            DetailedMessage = op.DetailedMessage;
            OperationFailReason = op.OperationFailReason;
            ThrowException = op.ThrowException;
            Value = default(T);
        }

        public Result(Exception exception, bool throwException = false)
            : base(exception, throwException)
        {
        }

        /// <summary>
        /// Returns error non-null when the runtime type is Error&lt;T&gt; or the result is not
        /// successful.
        /// </summary>
        public void Deconstruct(out Error error, out T value)
        {
            // Wraps this through Error(OperationResult), which copies Successful, so an Error<T>
            // that is marked successful yields an Error whose Successful is still true.
            error = this is Error<T> || !Successful ? new Error(this) : null;
            value = this.Value;
        }

        public Result<TO> Map<TO>()
        {
            return new Result<TO>(this);
        }

        public static implicit operator Result<T>(T value)
        {
            return new Ok<T>(value);
        }

        public static implicit operator Result<T>(Error err)
        {
            return new Error<T>(err);
        }

        public static implicit operator Result<T>(Exception e)
        {
            return new Error<T>(e);
        }
    }

    [Serializable]
    public class Ok<T> : Result<T>
    {
        public Ok()
        {
        }

        public Ok(T value)
            : base(value)
        {
        }

        /// <summary>
        /// Sets Value and message directly; Successful stays true from the base default.
        /// </summary>
        public Ok(T value, string message)
        {
            Value = value;
            ShortMessage = message;
        }

        public Ok(T value, string message, string details)
        {
            Value = value;
            ShortMessage = message;
            DetailedMessage = details;
        }
    }

    [Serializable]
    public class Error<T> : Result<T>
    {
        public Error()
        {
            Successful = false;
        }

        public Error(OperationResult operationResult)
        {
            Successful = operationResult.Successful;
            ExceptionDto = operationResult.ExceptionDto;
            ShortMessage = operationResult.ShortMessage;
            DetailedMessage = operationResult.DetailedMessage;
            OperationFailReason = operationResult.OperationFailReason;
            ThrowException = operationResult.ThrowException;
        }

        public Error(string message)
        {
            Successful = false;
            ShortMessage = message;
        }

        public Error(string message, string details)
        {
            Successful = false;
            ShortMessage = message;
            DetailedMessage = details;
        }

        public Error(Exception exception, bool throwException = false)
            : base(exception, throwException)
        {
        }

        /// <summary>
        /// Copies the Ok's outcome fields, Successful true included, but not its Value, which stays
        /// default.
        /// </summary>
        public static implicit operator Error<T>(Ok<T> ok)
        {
            return new Error<T>(ok);
        }
    }
}
