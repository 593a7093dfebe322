/*
 * Lock flag for custom scripts; None (0) is the default unlocked state.
 */
namespace ZENSANIA.DataTransfer.DTO.Scripts
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum CustomScriptLockedStatus
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        Locked = 1,
    }
}
