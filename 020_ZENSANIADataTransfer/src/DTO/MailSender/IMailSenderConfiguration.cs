/*
 * Settable mail sender settings: a title, the sender address and login credentials.
 */
namespace ZENSANIA.DataTransfer.DTO.MailSender
{
    public interface IMailSenderConfiguration
    {
        string ConfigurationTitle { get; set; }

        string SenderAddress { get; set; }

        string Username { get; set; }

        string Password { get; set; }
    }
}
