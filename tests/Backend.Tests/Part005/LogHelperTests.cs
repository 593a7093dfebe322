/*
 * Tests LogHelper's in-memory log. Entries added without a type are neutral; GetLogEntries joins
 * messages with "\n" and prefixes each non-neutral type with a colour tag, optionally adding
 * timestamps and keeping only the listed types. GetLogEntriesForLogFile writes "time | type |
 * message" lines, and ConvertLogEntries applies the same tags to DTO log entries with a time-only
 * stamp.
 */
using ZENSANIA.DevExpressGenericDialogs.Helper;
using DtoLogEntry = ZENSANIA.DataTransfer.DTO.Common.LogEntry;

namespace Backend.Tests.Part005
{
    /// <summary>
    ///     The in-memory log rendered as colour-tagged text (log dialogs) or as log file lines.
    /// </summary>
    public class LogHelperTests
    {
        /// <summary>
        /// One entry of each of the five types, in the order the expected strings rely on.
        /// </summary>
        private static LogHelper Filled()
        {
            var helper = new LogHelper();
            helper.AddLog("plain");
            helper.AddLog("debug", LogType.Debug);
            helper.AddLog("careful", LogType.Warning);
            helper.AddLog("failed", LogType.Error);
            helper.AddLog("done", LogType.Success);
            return helper;
        }

        [Fact]
        public void GetLogEntries_TagsEveryTypeAndFilters()
        {
            var helper = Filled();

            // Neutral entries carry no tag; debug, warning, error and success map to gray, orange,
            // red and green. There is no trailing newline.
            Assert.Equal("plain\n<TextColourGray>debug\n<TextColourOrange>careful\n<TextColourRed>failed\n<TextColourGreen>done",
                helper.GetLogEntries());
            // The first argument is the timestamp flag; the remaining arguments pick the types to
            // keep, and the kept entries stay in insertion order.
            Assert.Equal("<TextColourOrange>careful\n<TextColourRed>failed",
                helper.GetLogEntries(false, LogType.Warning, LogType.Error));

            var stamped = helper.GetLogEntries(true, LogType.Neutral);
            // The expected text is built from the entry's own timestamp with the culture-dependent
            // "g" format, so the test holds under any culture; only the neutral entry is kept, so
            // no tag appears.
            Assert.Equal(helper.LogEntries[0].TimeStamp.ToString("g") + ": plain", stamped);

            helper.ClearLog();
            Assert.Equal(string.Empty, helper.GetLogEntries());
        }

        [Fact]
        public void GetLogEntriesForLogFile_WritesTimeTypeAndMessage()
        {
            var helper = Filled();
            // A fixed time with milliseconds makes the line exact: 42 ms is written as ".042" in
            // the yyyy-MM-dd HH:mm:ss.fff form.
            helper.LogEntries[3].TimeStamp = new DateTime(2024, 1, 5, 13, 7, 9, 42);

            Assert.Equal("2024-01-05 13:07:09.042 | Error | failed", helper.GetLogEntriesForLogFile(LogType.Error));
            // Without a filter all five entries are written, one per line with no trailing
            // newline, so splitting gives exactly 5 parts.
            Assert.Equal(5, helper.GetLogEntriesForLogFile().Split('\n').Length);
        }

        [Fact]
        public void ConvertLogEntries_TagsDtoEntriesByType()
        {
            var time = new DateTime(2024, 1, 5, 13, 7, 9);
            var log = new List<DtoLogEntry>
            {
                new() { Timestamp = time, Type = DtoLogEntry.LogType.Info, Message = "info" },
                new() { Timestamp = time, Type = DtoLogEntry.LogType.Debug, Message = "debug" },
                new() { Timestamp = time, Type = DtoLogEntry.LogType.Warning, Message = "warn" },
                new() { Timestamp = time, Type = DtoLogEntry.LogType.Fatal, Message = "fatal" },
                new() { Timestamp = time, Type = DtoLogEntry.LogType.Success, Message = "ok" },
            };

            // DTO Info entries are untagged like neutral ones and Fatal maps to red; the stamp is
            // the 24-hour time only, with no date.
            Assert.Equal("13:07:09 info\n<TextColourGray>13:07:09 debug\n<TextColourOrange>13:07:09 warn\n" +
                         "<TextColourRed>13:07:09 fatal\n<TextColourGreen>13:07:09 ok", log.ConvertLogEntries());
        }
    }
}
