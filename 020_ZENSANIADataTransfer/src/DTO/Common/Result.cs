/*
 * Non-generic result types built on OperationResult: Result copies a result or forwards to the
 * base constructors, while Ok and Error fix the success flag in their message constructors. An
 * implicit conversion lets a method that returns Result return an Exception, which becomes an
 * Error.
 */
namespace ZENSANIA.DataTransfer.DTO.Common
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class Result : OperationResult
    {
        public Result()
        {
            Successful = true;
        }

        public Result(List<LogEntry> logEntries)
            : base(true, logEntries)
        {
        }

        public Result(bool successful, List<LogEntry> logEntries = null)
            : base(successful, logEntries)
        {
        }

        public Result(Exception exception, bool throwException = false, List<LogEntry> logEntries = null)
            : base(exception, throwException, logEntries)
        {
        }

        public Result(bool successful, string shortMessage, string detailedMessage = null, Exception exception = null, List<LogEntry> logEntries = null)
            : base(successful, shortMessage, detailedMessage, exception, logEntries)
        {
        }

        /// <summary>
        /// Copies every outcome field except LogEntries, which come from the parameter, so the
        /// source's entries are dropped unless passed again; a null op throws
        /// NullReferenceException.
        /// </summary>
        public Result(OperationResult op, List<LogEntry> logEntries = null)
        {
            Successful = op.Successful;
            ExceptionDto = op.ExceptionDto;
            ShortMessage = op.ShortMessage;
            DetailedMessage = op.DetailedMessage;
            OperationFailReason = op.OperationFailReason;
            ThrowException = op.ThrowException;
            LogEntries = logEntries;
        }

        /// <summary>
        /// Wraps the exception as an Error with ThrowException false and no log entries.
        /// </summary>
        public static implicit operator Result(Exception e)
        {
            return new Error(e);
        }
    }

    [Serializable]
    public class Ok : Result
    {
        public Ok()
        {
        }

        public Ok(List<LogEntry> logEntries)
            : base(true, logEntries)
        {
        }

        /// <summary>
        /// Accepts false as well, which produces a failed result despite the type.
        /// </summary>
        public Ok(bool successful, List<LogEntry> logEntries = null)
            : base(successful, logEntries)
        {
        }

        /// <summary>
        /// The named argument skips detailedMessage and exception, leaving both null.
        /// </summary>
        public Ok(string message, List<LogEntry> logEntries = null)
            : base(true, message, logEntries: logEntries)
        {
        }

        public Ok(string message, string details, List<LogEntry> logEntries = null)
            : base(true, message, details, logEntries: logEntries)
        {
        }
    }

    [Serializable]
    public class Error : Result
    {
        public Error()
        {
            Successful = false;
        }

        public Error(List<LogEntry> logEntries)
            : base(false, logEntries)
        {
        }

        /// <summary>
        /// Copies the given result's fields, Successful included, so an Error built from a
        /// successful result still reports success.
        /// </summary>
        public Error(OperationResult operationResult, List<LogEntry> logEntries = null)
            : base(operationResult, logEntries)
        {
        }

        public Error(string message, List<LogEntry> logEntries = null)
            : base(false, message, logEntries: logEntries)
        {
        }

        public Error(string message, string details, List<LogEntry> logEntries = null)
            : base(false, message, details, logEntries: logEntries)
        {
        }

        public Error(Exception exception, bool throwException = false, List<LogEntry> logEntries = null)
            : base(exception, throwException, logEntries)
        {
        }
    }
}
