/*
 * A timestamped, typed log message, plus extension helpers that build entries and hand them to a
 * callback or append them to a list.
 */
namespace ZENSANIA.DataTransfer.DTO.Common
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using ZENSANIA.DataTransfer.Interface;

    [Serializable]
    [DataContract(Namespace = "LogEntry")]
    public class LogEntry : IDto
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public DateTime Timestamp { get; set; }

        [DataMember]
        public LogType Type { get; set; }

        public override string ToString()
        {
            // Pipe-separated timestamp with milliseconds, type name and message, e.g. a Warning
            // entry renders as "<timestamp>|Warning|Disk low".
            return $"{this.Timestamp:yyyy-MM-dd HH:mm:ss.fff}|{this.Type}|{this.Message}";
        }

        public LogEntry()
        {
        }

        public LogEntry(LogType type, string message)
        {
            // Local time at construction, not UTC.
            this.Timestamp = DateTime.Now;
            this.Type = type;
            this.Message = message;
        }

        /// <summary>
        /// Values are grouped by tens: 0 to 3 low-level, 10 to 14 informational, then Warning 20,
        /// Error 30, Fatal 40 and Success 50.
        /// </summary>
        [DataContract]
        public enum LogType
        {
            [EnumMember]
            Debug = 0,

            [EnumMember]
            Trace = 1,

            [EnumMember]
            Headline = 2,

            [EnumMember]
            Subject = 3,

            [EnumMember]
            Info = 10,

            [EnumMember]
            Preparing = 11,

            [EnumMember]
            Progress = 12,

            [EnumMember]
            Information = 13,

            [EnumMember]
            Process = 14,

            [EnumMember]
            Warning = 20,

            [EnumMember]
            Error = 30,

            [EnumMember]
            Fatal = 40,

            [EnumMember]
            Success = 50,
        }
    }

    public static class LogEntryHelpers
    {
        /// <summary>
        /// Does nothing when the callback is null, so an optional logger can be passed without
        /// checks.
        /// </summary>
        public static void Log(this Action<LogEntry> action, LogEntry.LogType type, string message)
        {
            action?.Invoke(new LogEntry(type, message));
        }

        /// <summary>
        /// Also tolerates a null list; here type comes after the message and defaults to Info.
        /// </summary>
        public static void Log(this List<LogEntry> logEntries, string message, LogEntry.LogType type = LogEntry.LogType.Info)
        {
            logEntries?.Add(new LogEntry(type, message));
        }
    }
}
