/*
 * Holds an outgoing mail server's host, port, credentials and sender address, and reports whether
 * the server fields are filled in.
 */
using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Email
{
    [Serializable]
    [DataContract]
    public class EmailServerSetting
    {
        /// <summary>
        /// Each new instance gets a fresh random Id; a deserialized Id replaces it.
        /// </summary>
        public EmailServerSetting()
        {
            Id = Guid.NewGuid();
        }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string SenderAdress { get; set; }

        [DataMember]
        public string ServerAdress { get; set; }

        [DataMember]
        public string ServerName { get; set; }

        [DataMember]
        public string ServerPassword { get; set; }

        [DataMember]
        public int? ServerPort { get; set; }

        /// <summary>
        /// Derived, never stored: it has no DataMember and is ignored by XmlSerializer and
        /// System.Text.Json. It needs non-whitespace ServerName, ServerAdress, ServerUsername and
        /// ServerPassword plus any ServerPort value, even 0; SenderAdress is not checked.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public bool ServerSettingsComplete
        {
            get
            {
                return !string.IsNullOrWhiteSpace(ServerName)
                    && !string.IsNullOrWhiteSpace(ServerAdress)
                    && !string.IsNullOrWhiteSpace(ServerUsername)
                    && ServerPort != null
                    && !string.IsNullOrWhiteSpace(ServerPassword);
            }
        }

        [DataMember]
        public string ServerUsername { get; set; }
    }
}
