/*
 * Describes one user for usage analysis: id, user name, first and last name, business field, user
 * type and last activity time.
 */
using ZENSANIA.DataTransfer.Enums;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.UsingAnalyser
{
    [System.Serializable]
    [DataContract(Namespace = "LbUser")]
    public class LbUser
    {
        [DataMember]
        public string BusinessField { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public LbUserType LbUserType { get; set; }

        /// <summary>
        /// Nullable, so it is absent when no activity time is known.
        /// </summary>
        [DataMember]
        public DateTime? LastActivity { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public Guid UserID { get; set; }

        [DataMember]
        public string Username { get; set; }
    }
}
