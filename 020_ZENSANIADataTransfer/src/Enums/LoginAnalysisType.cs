/*
 * Data-contract enum of two login analysis kinds, numbered 10 and 20.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.Enums
{
    [DataContract]
    public enum LoginAnalysisType
    {
        [EnumMember]
        Login = 10,

        [EnumMember]
        StillOpen = 20
    }
}
