/*
 * Lifecycle stage of a custom script: None, Editing, Release or History, numbered 0 to 3.
 */
namespace ZENSANIA.DataTransfer.DTO.Scripts
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum CustomScriptStatus
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        Editing = 1,

        [EnumMember]
        Release = 2,

        [EnumMember]
        History = 3,
    }
}
