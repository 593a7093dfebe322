/*
 * Data-contract enum of two user types, numbered 10 and 20.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.Enums
{
    [DataContract]
    public enum LbUserType
    {
        [EnumMember]
        Standard = 10,

        [EnumMember]
        ReadOnly = 20
    }
}
