/*
 * Collects log messages in memory and turns them into text or chooses WPF templates for them. Each
 * LogHelper keeps a list of LogEntry items, each stamped with the local time when added.
 * GetLogEntries builds display text where most types go through a color extension on the message,
 * and GetLogEntriesForLogFile builds plain lines with a fixed timestamp format and the type name.
 * LogTemplateSelector picks one of five DataTemplates from an entry's LogType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZENSANIA.DevExpressGenericDialogs.Helper;

public class LogEntry
{
    public LogType Type { get; set; }
    public string? Message { get; set; }
    public DateTime TimeStamp { get; set; }
}

public class LogHelper
{
    public LogHelper()
    {
        LogEntries = new List<LogEntry>();
    }

    public List<LogEntry> LogEntries { get; set; }

    public void AddLog(string? message, LogType type = LogType.Neutral)
    {
        LogEntries.Add(new LogEntry { Message = message, TimeStamp = DateTime.Now, Type = type });
    }

    public void ClearLog()
    {
        // A new list is assigned instead of clearing the old one, so anyone holding the previous
        // LogEntries reference keeps its entries.
        LogEntries = new List<LogEntry>();
    }

    /// <summary>
    ///     Get the log entries.
    /// </summary>
    /// <param name="logTypeFilter">The LogTypes that should be returned. Empty = all.</param>
    /// <param name="timeStamps">If true, add a timestamp to the log entry.</param>
    public string GetLogEntries(bool timeStamps = false, params LogType[] logTypeFilter)
    {
        // An empty filter passes every entry; for example, a filter of Error and Warning drops
        // Neutral, Debug and Success entries.
        var filteredLogEntries = LogEntries
            .Where(x => !logTypeFilter.Any() || logTypeFilter.Contains(x.Type)).ToList();
        var logMessages = new List<string>();
        filteredLogEntries.ForEach(x =>
        {
            var s = "";
            if (timeStamps)
            {
                // The "g" format is the culture's short date and short time, so this prefix
                // differs between locales.
                s += x.TimeStamp.ToString("g") + ": ";
            }

            switch (x.Type)
            {
                case LogType.Error:
                    s += x.Message?.SetTextcolorRed();
                    break;
                case LogType.Warning:
                    s += x.Message?.SetTextcolorOrange();
                    break;
                case LogType.Success:
                    s += x.Message?.SetTextcolorGreen();
                    break;
                case LogType.Debug:
                    s += x.Message?.SetTextcolorGray();
                    break;
                case LogType.Neutral:
                    // A null message adds nothing, so the line can end up empty or hold only the
                    // timestamp.
                    s += x.Message;
                    break;
            }

            logMessages.Add(s);
        });

        // Lines are joined with a single newline and there is no trailing separator; no entries
        // gives an empty string.
        return string.Join('\n', logMessages);
    }

    /// <summary>
    ///     Get the log entries for a log file.
    /// </summary>
    /// <param name="logTypeFilter">The LogTypes that should be returned. Empty = all.</param>
    public string GetLogEntriesForLogFile(params LogType[] logTypeFilter)
    {
        var filteredLogEntries = LogEntries
            .Where(x => !logTypeFilter.Any() || logTypeFilter.Contains(x.Type)).ToList();
        var logMessages = new List<string>();
        filteredLogEntries.ForEach(x =>
        {
            var s = "";
            // The fixed format keeps lines sortable and independent of culture, for example
            // "2024-01-31 14:05:09.123 | Error | text".
            s += x.TimeStamp.ToString("yyyy-MM-dd HH:mm:ss.fff") + " | ";
            s += x.Type + " | ";

            s += x.Message;

            logMessages.Add(s);
        });

        return string.Join('\n', logMessages);
    }
}

public class LogTemplateSelector : DataTemplateSelector

{
    public DataTemplate? NeutralTemplate { get; set; }
    public DataTemplate? DebugTemplate { get; set; }
    public DataTemplate? ErrorTemplate { get; set; }
    public DataTemplate? SuccessTemplate { get; set; }
    public DataTemplate? WarningTemplate { get; set; }

    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        // A null item gives a null type and falls through to NeutralTemplate; an item that is not
        // a LogEntry makes the cast throw.
        if (((LogEntry)item)?.Type is { } logType)
        {
            switch (logType)
            {
                case LogType.Error:
                    return ErrorTemplate;
                case LogType.Warning:
                    return WarningTemplate;
                case LogType.Success:
                    return SuccessTemplate;
                case LogType.Neutral:
                    return NeutralTemplate;
                case LogType.Debug:
                    return DebugTemplate;
            }
        }

        // Values outside the switch, as well as null items, also get NeutralTemplate.
        return NeutralTemplate;
    }
}
