/*
 * Version creation modes ordered from None (0) through Revision, Build and Minor to Major (4),
 * following version component order.
 */
namespace ZENSANIA.DataTransfer.DTO.Releaser
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum NewVersionCreationMode
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        Revision = 1,

        [EnumMember]
        Build = 2,

        [EnumMember]
        Minor = 3,

        [EnumMember]
        Major = 4,
    }
}
