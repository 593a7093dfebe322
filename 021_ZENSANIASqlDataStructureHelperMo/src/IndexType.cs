/*
 * Index kinds, each member marked with EnumMember for data-contract serialization.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.SqlDataStructureHelper.Model;

[DataContract]
public enum IndexType
{
    [EnumMember] Basic,
    [EnumMember] Clusted,
    [EnumMember] Xml
}
