/*
 * Foreign-key delete actions, exposed to data-contract serialization through EnumMember.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.SqlDataStructureHelper.Model;

[DataContract]
public enum DeleteReferentialAction
{
    [EnumMember]
    NoAction,
    [EnumMember]
    Cascade,
    [EnumMember]
    SetNull
}
