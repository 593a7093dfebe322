/*
 * Data-contract enum of four requirement kinds, numbered 10 to 40 in steps of ten.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.Enums
{
    [DataContract]
    public enum RequirementType
    {
        [EnumMember]
        DotNet = 10,

        [EnumMember]
        DotNetAsp = 20,

        [EnumMember]
        DotNetFramework = 30,

        [EnumMember]
        VcRedist = 40
    }
}
