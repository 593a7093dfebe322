/*
 * Validation error categories by column, key or index, with Generic at 99, apart from the steps of
 * ten.
 */
namespace ZENSANIA.DataTransfer.DTO.LB
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum ValidationErrorType
    {
        [EnumMember]
        Column = 10,

        [EnumMember]
        ForeignKey = 20,

        [EnumMember]
        PrimaryKey = 30,

        [EnumMember]
        UniqueIndex = 40,

        [EnumMember]
        Generic = 99,
    }
}
