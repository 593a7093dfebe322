/*
 * Kinds of changelog entry; Addition is zero, so an unset Type field reads as Addition.
 */
namespace ZENSANIA.DataTransfer.DTO.Changelog
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum ChangelogType
    {
        [EnumMember]
        Addition = 0,

        [EnumMember]
        Optimization = 10,

        [EnumMember]
        Change = 20,

        [EnumMember]
        ErrorFix = 30,

        [EnumMember]
        Technical = 40,
    }
}
