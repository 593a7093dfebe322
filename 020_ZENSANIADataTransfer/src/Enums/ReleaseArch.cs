/*
 * Data-contract enum of three release architectures, numbered 10, 20 and 30.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.Enums
{
    [DataContract]
    public enum ReleaseArch
    {
        [EnumMember]
        X86 = 10,

        [EnumMember]
        X64 = 20,

        [EnumMember]
        AnyCpu = 30
    }
}
