/*
 * Changelog severity levels, numbered in steps of ten from Major to Internal.
 */
namespace ZENSANIA.DataTransfer.DTO.Changelog
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum ChangelogSeverity
    {
        [EnumMember]
        Major = 10,

        [EnumMember]
        Minor = 20,

        [EnumMember]
        Internal = 30,
    }
}
