/*
 * Data-contract enum of integrity check outcomes, numbered 0 to 40 in steps of ten.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.Enums
{
    [DataContract]
    public enum LoginTableIntegrityCheckResult
    {
        /// <summary>
        /// Zero means an unassigned field of this type reads as NotChecked.
        /// </summary>
        [EnumMember]
        NotChecked = 0,

        [EnumMember]
        Ok = 10,

        [EnumMember]
        MoreEntriesFoundInDatabase = 20,

        [EnumMember]
        UserChecksumFailed = 30,

        [EnumMember]
        ChecksumChainFailed = 40
    }
}
