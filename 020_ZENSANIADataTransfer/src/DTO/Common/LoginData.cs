/*
 * Carries a user name and password together with culture and language strings and an optional
 * expiry date for a login.
 */
namespace ZENSANIA.DataTransfer.DTO.Common
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class LoginData
    {
        [DataMember]
        public string Culture { get; set; }

        [DataMember]
        public DateTime? ExpiryDate { get; set; }

        [DataMember]
        public string Language { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string User { get; set; }
    }
}
