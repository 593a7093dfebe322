/*
 * Data-contract enum of three release types, numbered 10, 20 and 30.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.Enums
{
    [DataContract]
    public enum ReleaseType
    {
        [EnumMember]
        Release = 10,

        [EnumMember]
        ReleaseCandidate = 20,

        [EnumMember]
        Debug = 30
    }
}
