/*
 * Groups a mail server setting, a recipient address list and a custom header under one random Id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model.Email
{
    [Serializable]
    [DataContract]
    public class SendEmailSettings
    {
        /// <summary>
        /// Only Id is set here; EmailAdresses and EmailServerSetting stay null until assigned.
        /// </summary>
        public SendEmailSettings()
        {
            Id = Guid.NewGuid();
        }

        [DataMember]
        public string CustomHeader { get; set; }

        [DataMember]
        public List<string> EmailAdresses { get; set; }

        [DataMember]
        public EmailServerSetting EmailServerSetting { get; set; }

        [DataMember]
        public Guid Id { get; set; }
    }
}
