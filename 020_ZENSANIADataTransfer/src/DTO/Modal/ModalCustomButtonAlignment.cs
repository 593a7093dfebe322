/*
 * Left or right alignment for custom modal buttons; neither member is zero.
 */
namespace ZENSANIA.DataTransfer.DTO.Modal
{
    using System.Runtime.Serialization;

    public enum ModalCustomButtonAlignment
    {
        [EnumMember]
        Left = 10,

        [EnumMember]
        Right = 20,
    }
}
