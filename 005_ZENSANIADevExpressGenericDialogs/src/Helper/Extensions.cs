using System.IO;
using System.Text;
using ZENSANIA.DataTransfer.DTO.Common;

namespace ZENSANIA.DevExpressGenericDialogs.Helper;

/// <summary>
///     Common extensions.
/// </summary>
public static class Extensions
{
    /// <summary>
    ///     Truncate a string and adding "..." if it's to long.
    /// </summary>
    /// <param name="value">The string value</param>
    /// <param name="maxLength">The maximum length of the string.</param>
    /// <returns>The truncated string with "...".</returns>
    public static string Truncate(this string value, int maxLength)
    {
        // Null and empty input are returned unchanged.
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        // The suffix is added after maxLength characters, so the result can be up to three longer;
        // "abcdef" with 3 gives "abc...".
        return value.Length > maxLength ? $"{value[..maxLength]}..." : value;
    }

    /// <summary>
    ///     Should wordwrap any string with a max length of <paramref name="width"/>.
    /// </summary>
    /// <param name="message">The message to wrap.</param>
    /// <param name="width">The maximum width of the message.</param>
    /// <returns>The message with line breaks.</returns>
    public static string WordWrap(this string message, int width)
    {
        if (width < 1)
        {
            return message;
        }

        int pos, next;
        var sb = new StringBuilder();
        // Each outer pass handles one source line up to the next NewLine, so existing breaks are
        // kept.
        for (pos = 0; pos < message.Length; pos = next)
        {
            var eol = message.IndexOf(Environment.NewLine, pos, StringComparison.Ordinal);
            if (eol == -1)
            {
                next = eol = message.Length;
            }
            else
            {
                next = eol + Environment.NewLine.Length;
            }

            // Empty source lines produce a single line break.
            if (eol <= pos)
            {
                sb.Append(Environment.NewLine);
                continue;
            }

            do
            {
                var len = eol - pos;
                if (len > width)
                {
                    len = BreakLine(message, pos, width);
                }
                sb.Append(message, pos, len);
                sb.Append(Environment.NewLine);

                pos += len;
                // Whitespace at the break point is dropped, so wrapped lines do not start with
                // spaces.
                while (pos < eol && char.IsWhiteSpace(message[pos]))
                {
                    pos++;
                }
            } while (eol > pos);
        }

        // Every output line, including the last, ends with a NewLine.
        return sb.ToString();
    }

    /// <summary>
    ///     Internal functionality for the <see cref="WordWrap"/> method.
    /// </summary>
    private static int BreakLine(string text, int pos, int max)
    {
        // Searches backward within the width for whitespace; "hello world" at width 8 breaks after
        // "hello", returning 5.
        var i = max - 1;
        while (i >= 0 && !char.IsWhiteSpace(text[pos + i]))
        {
            i--;
        }

        // With no whitespace the word is cut hard at max characters.
        if (i < 0)
        {
            return max;
        }

        while (i >= 0 && char.IsWhiteSpace(text[pos + i]))
        {
            i--;
        }

        return i + 1;
    }

    /// <summary>
    ///     Set the text display element color to red.
    /// </summary>
    /// <param name="log">The log.</param>
    /// <returns>The log as string when display element allows it. </returns>
    public static string SetTextcolorRed(this string log)
    {
        var result = "";
        // Line breaks are dropped; the marker prefix alone separates lines in the result.
        using var reader = new StringReader(log);

        string line;
        while ((line = reader.ReadLine()) != null)
        {
            result += "<TextColourRed>" + line;
        }

        return result;
    }

    /// <summary>
    ///     Set the text display element color to green.
    /// </summary>
    /// <param name="log">The log.</param>
    /// <returns>The log as string when display element allows it. </returns>
    public static string SetTextcolorGreen(this string log)
    {
        var result = "";
        using var reader = new StringReader(log);

        string line;
        while ((line = reader.ReadLine()) != null)
        {
            result += "<TextColourGreen>" + line;
        }

        return result;
    }

    /// <summary>
    ///     Set the text display element color to gray.
    /// </summary>
    /// <param name="log">The log.</param>
    /// <returns>The log as string when display element allows it. </returns>
    public static string SetTextcolorGray(this string log)
    {
        var result = "";
        using var reader = new StringReader(log);

        string line;
        while ((line = reader.ReadLine()) != null)
        {
            result += "<TextColourGray>" + line;
        }

        return result;
    }

    /// <summary>
    ///     Set the text display element color to orange.
    /// </summary>
    /// <param name="log">The log.</param>
    /// <returns>The log as string when display element allows it. </returns>
    public static string SetTextcolorOrange(this string log)
    {
        var result = "";
        using var reader = new StringReader(log);

        string line;
        while ((line = reader.ReadLine()) != null)
        {
            result += "<TextColourOrange>" + line;
        }

        return result;
    }

    /// <summary>
    /// Convert the log entries in to text form the display element.
    /// </summary>
    /// <param name="log">The entries.</param>
    /// <returns>The log as multiline string.</returns>
    public static string ConvertLogEntries(this List<DataTransfer.DTO.Common.LogEntry> log)
    {
        var convertedLog = log.Select(x =>
        {
            switch (x.Type)
            {
                case DataTransfer.DTO.Common.LogEntry.LogType.Debug:
                    return SetTextcolorGray($"{x.Timestamp:HH:mm:ss} {x.Message}");
                case DataTransfer.DTO.Common.LogEntry.LogType.Info:
                    return $"{x.Timestamp:HH:mm:ss} {x.Message}";
                case DataTransfer.DTO.Common.LogEntry.LogType.Warning:
                    return SetTextcolorOrange($"{x.Timestamp:HH:mm:ss} {x.Message}");
                case DataTransfer.DTO.Common.LogEntry.LogType.Error:
                case DataTransfer.DTO.Common.LogEntry.LogType.Fatal:
                    return SetTextcolorRed($"{x.Timestamp:HH:mm:ss} {x.Message}");
                case DataTransfer.DTO.Common.LogEntry.LogType.Success:
                    return SetTextcolorGreen($"{x.Timestamp:HH:mm:ss} {x.Message}");

                default:
                    return $"{x.Timestamp:HH:mm:ss} {x.Message}";
            }
        });

        // Lines are joined with '\n' regardless of the platform NewLine.
        return string.Join("\n", convertedLog);
    }

    /// <summary>
    ///     Extracts a log from an exception
    /// </summary>
    /// <returns> The generated log form the exception relevant information </returns>
    public static string GetExceptionLog(this Exception exception)
    {
        if (exception == null)
        {
            return string.Empty;
        }

        var log = $"----------Exception {exception.GetType()}----------" +
                  $"\nMessage:  {exception.Message}" +
                  $"\nStacktrace:\n{exception.StackTrace}" +
                  "\n\n\n";

        var innerException = exception;
        // Each nested inner exception is appended in order from outermost to innermost.
        while (innerException.InnerException != null)
        {
            innerException = innerException.InnerException;
            log += $"----------Inner Exception {innerException.GetType()}----------" +
                   $"\nMessage:  {innerException.Message}" +
                   $"\nStacktrace:\n{innerException.StackTrace}" +
                   "\n\n\n";
        }
        return log;
    }
}
