/*
 * Usage analysis kinds: login analysis (10) or database analysis (20).
 */
namespace ZENSANIA.DataTransfer.Enums
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum LbUsageAnlysisType
    {
        [EnumMember]
        LoginAnalysis = 10,

        [EnumMember]
        DatabaseAnalysis = 20,
    }
}
