/*
 * Shared helpers for the SQL worker: exception chains flattened to text, byte counts turned into
 * short size strings, trailing path separators trimmed, log entries routed to a task runtime, mail
 * sent through one server setting, and SQL Server connections checked. The mail server setting is
 * built once in the static constructor and is the only shared state. IsReady builds on IsOpen,
 * which opens a closed connection itself, so a true result leaves the caller's connection open.
 */
using System.Net;
using ToastNotifications.Messages;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SqlServerAndDatabaseHelper.Helper;
using Microsoft.Data.SqlClient;
using ZENSANIA.DatabaseManager.Contracts;

namespace ZENSANIA.DatabaseManager.SqlWorker.Helper;

public static class Extensions
{

    /// <summary>
    /// Walks the InnerException chain from the outermost exception down, appending each message and
    /// stack trace on new lines, so the outermost exception comes first; a null exception yields
    /// null.
    /// </summary>
    public static string GetAllExceptionmessages(this Exception exception)
    {
        if (exception == null) return null;
        string msg = "Exception:" + Environment.NewLine + exception.Message + "\n" + exception.StackTrace;
        var innerException = exception;
        while (innerException.InnerException != null)
        {
            msg += Environment.NewLine + innerException.InnerException.Message +
                   "\n" + innerException.InnerException.StackTrace;
            innerException = innerException.InnerException;
        }
        return msg;
    }

    /// <summary>
    /// Follows InnerException until it is null and returns the last link; an exception without an
    /// inner one returns itself, and null returns null.
    /// </summary>
    public static Exception GetMostInnerException(this Exception exception)
    {
        if (exception == null) return null;
        var innerException = exception;
        while (innerException.InnerException != null)
        {
            innerException = innerException.InnerException;
        }
        return innerException;
    }

    /// <summary>
    /// Divides by 1024 until the value is below 1024 or TB is reached, then prints up to two
    /// decimals; e.g. 1536 takes one step to 1.5 and gives "1.5 KB", while exactly 0 returns null
    /// instead of "0 B".
    /// </summary>
    public static string ToReadableFilesize(this double value)
    {
        if (value == 0) return null;
        double dblSByte = Convert.ToDouble(value);
        string[] sizes = { "B", "KB", "MB", "GB", "TB" };
        int i = 0;
        for (; dblSByte >= 1024 && i < sizes.Length - 1; i++, dblSByte /= 1024)
        {
        }

        return $"{dblSByte:0.##} {sizes[i]}";
    }

    public static string ToReadableFilesize(this long fileSize)
    {
        return Convert.ToDouble(fileSize).ToReadableFilesize();
    }

    /// <summary>
    /// Removes trailing directory separators from a path and appends a single \
    /// </summary>
    /// <param name="path">The path which should be ended with \</param>
    /// <returns></returns>
    public static string AddSlash(this string path)
    {
        // Only Path.DirectorySeparatorChar is trimmed, but a backslash is always appended; on
        // Windows C:\Data\\ and C:\Data both become C:\Data\. The path must not be null.
        return (path.TrimEnd(Path.DirectorySeparatorChar)) + "\\";
    }

    /// <summary>
    /// Removes all Trailing slashes of a path
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string? RemoveTrailingSlashes(this string? path)
    {
        return path?.TrimEnd(Path.DirectorySeparatorChar);
    }

    /// <summary>
    /// Writes an OperationResultLog to a <see cref="ITaskRuntime"/>
    /// </summary>
    /// <param name="entry"></param>
    /// <param name="runtime"></param>
    public static void WriteToRuntime(this LogEntry entry, ITaskRuntime runtime)
    {
        if(entry == null || runtime == null) return;
        // Progress replaces the runtime's status line and Info is appended to the log; the three
        // remaining listed types are logged after a separator line, and any other type is dropped.
        switch (entry.Type)
        {
            case LogEntry.LogType.Progress:
                runtime.SetNewStatus(entry.Message);
                break;
            case LogEntry.LogType.Info:
                runtime.WriteLogLine(entry.Message);
                break;
            case LogEntry.LogType.Success:
            case LogEntry.LogType.Warning:
            case LogEntry.LogType.Error:
                runtime.WriteLogLine("---------ERROR----------");
                runtime.WriteLogLine(entry.Message);
                break;
        }
    }
}

public static class EmailHelper
{
    #region Settings

    /// <summary>
    /// Created once by the static constructor and shared by every SendEmail call.
    /// </summary>
    public static readonly ZENSANIA.MailSender.Model.MailSenderServer MailSenderServer;

    #endregion

    static EmailHelper()
    {
        // Port 465 pairs with the UseSsl flag that SendEmail sets on each sender it creates.
        MailSenderServer = new ZENSANIA.MailSender.Model.MailSenderServer
        {
            Server = "smtp.1und1.de",
            Port = 465,
            Credentials = new NetworkCredential(
                "<SMTP_USERNAME>",
                "<SMTP_PASSWORD>")
        };
    }

    /// <summary>
    /// Addresses are separated by ';'; all of them receive one mail.
    /// </summary>
    public static void SendEmail(string adresses, string subject, string body)
    {
        using (var eMail = new ZENSANIA.MailSender.MailSender(MailSenderServer))
        {
            eMail.UseSsl = true;
            // Each ';'-separated piece becomes its own recipient without trimming; a trailing ';'
            // yields an empty piece that is passed on as well.
            var emails = adresses.Split(';');
            foreach (string email in emails)
            {
                eMail.AddTo(email);
            }
            eMail.Subject = subject;
            eMail.Body = body;
            eMail.DirectSendMail();
        }
    }
}

public static class SqlChecks
{
    public static bool CheckIfDatabaseExists(SqlConnection con, string databaseName)
    {
        // SMO runs over a new SqlConnection built from the given connection's string, so the
        // passed connection object itself is left untouched.
        var conn = new Microsoft.Data.SqlClient.SqlConnection(con.ConnectionString);
        var serverConn = new Microsoft.SqlServer.Management.Common.ServerConnection(conn);

        var server = new Microsoft.SqlServer.Management.Smo.Server(serverConn);

        return server.Databases.Contains(databaseName);
    }

    /// <summary>
    /// True when the connection is already open or Open succeeds; a null connection gives false
    /// with an empty message, and a failed Open gives false with the exception text in errorMsg.
    /// </summary>
    public static bool IsOpen(this SqlConnection connection, out string errorMsg)
    {
        errorMsg = "";
        if (connection == null) return false;

        if (connection.State != System.Data.ConnectionState.Open)
            try
            {
                connection.Open();
            }
            catch (Exception e)
            {
                errorMsg += e.ToString();
                return false;
            }
        return true;
    }

    /// <summary>
    /// Opens through IsOpen and then runs select 1: true only when a row is read, false with the
    /// exception text on a query error, and false with an empty message when no row comes back.
    /// </summary>
    public static bool IsReady(this SqlConnection connction, out string errorMsg)
    {
        errorMsg = "";
        if (!connction.IsOpen(out errorMsg)) return false;
        try
        {
            using (var command = new SqlCommand("select 1", connction))
            using (var r = command.ExecuteReader())
            {
                if (r.Read()) return true;
            }
        }
        catch (Exception e)
        {
            errorMsg += e.ToString();
            return false;
        }
        return false;
    }
}
