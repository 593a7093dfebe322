using System;
using System.Net;

namespace ZENSANIA.MailSender.Model
{
    /// <summary>
    /// The SMTP server a <see cref="MailSender"/> sends through.
    /// </summary>
    public class MailSenderServer
    {
        public string Server { get; set; }

        public int Port { get; set; } = 25;

        public NetworkCredential Credentials { get; set; }
    }

    /// <summary>
    /// Outcome of sending a mail.
    /// </summary>
    public enum MailActionStatus
    {
        Success,
        Error
    }

    /// <summary>
    /// Result of <see cref="MailSender.DirectSendMail"/>.
    /// </summary>
    public class MailActionResult
    {
        public MailActionStatus Status { get; set; }

        public Exception Exception { get; set; }
    }
}
