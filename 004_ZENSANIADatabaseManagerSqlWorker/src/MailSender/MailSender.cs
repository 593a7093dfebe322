using System;
using System.Net.Mail;
using ZENSANIA.MailSender.Model;

namespace ZENSANIA.MailSender
{
    /// <summary>
    /// Builds one e-mail and sends it over SMTP (System.Net.Mail) through the given server.
    /// </summary>
    public class MailSender : IDisposable
    {
        private readonly MailSenderServer _server;
        private readonly MailMessage _message = new();

        /// <summary>
        /// Creates a sender for the given SMTP server.
        /// </summary>
        public MailSender(MailSenderServer server)
        {
            _server = server;
        }

        /// <summary>
        /// Gets or sets the subject.
        /// </summary>
        public string Subject
        {
            get => _message.Subject;
            set => _message.Subject = value;
        }

        /// <summary>
        /// Gets or sets the plain text body.
        /// </summary>
        public string Body
        {
            get => _message.Body;
            set => _message.Body = value;
        }

        /// <summary>
        /// Gets or sets whether the connection to the server is encrypted.
        /// </summary>
        public bool UseSsl { get; set; }

        /// <summary>
        /// Adds a recipient; blank addresses are skipped.
        /// </summary>
        public void AddTo(string address)
        {
            if (!string.IsNullOrWhiteSpace(address))
            {
                _message.To.Add(new MailAddress(address.Trim()));
            }
        }

        /// <summary>
        /// Sets the sender address and display name; a blank address keeps the server's user name
        /// as sender.
        /// </summary>
        public void SetFrom(string address, string displayName)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return;
            }

            _message.From = new MailAddress(address, displayName);
        }

        /// <summary>
        /// Sends the mail now; a failure comes back in the result, not as an exception.
        /// </summary>
        public MailActionResult DirectSendMail()
        {
            try
            {
                using var client = new SmtpClient(_server.Server, _server.Port)
                {
                    EnableSsl = UseSsl,
                    Credentials = _server.Credentials,
                    DeliveryMethod = SmtpDeliveryMethod.Network
                };
                _message.From ??= new MailAddress(_server.Credentials?.UserName ?? "noreply@localhost");
                client.Send(_message);
                return new MailActionResult { Status = MailActionStatus.Success };
            }
            catch (Exception exception)
            {
                return new MailActionResult { Status = MailActionStatus.Error, Exception = exception };
            }
        }

        public void Dispose()
        {
            _message.Dispose();
        }
    }
}
