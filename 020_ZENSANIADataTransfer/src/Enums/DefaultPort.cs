/*
 * Standard mail protocol ports named by protocol and encryption, each member's value being the
 * port number itself, e.g. (int)DefaultPort.SmtpTls is 587.
 */
namespace ZENSANIA.DataTransfer.Enums
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum DefaultPort
    {
        [EnumMember]
        SmtpUnencrypted = 25,

        [EnumMember]
        Pop3Unencrypted = 110,

        [EnumMember]
        ImapUnencryptedAndTls = 143,

        [EnumMember]
        SmtpSsl = 465,

        [EnumMember]
        SmtpTls = 587,

        [EnumMember]
        ImapSsl = 993,

        [EnumMember]
        Pop3Ssl = 995,
    }
}
