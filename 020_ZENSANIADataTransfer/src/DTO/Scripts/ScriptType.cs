/*
 * Kinds of script; Unknown is zero, so an unset ScriptType field reads as Unknown rather than any
 * real kind.
 */
namespace ZENSANIA.DataTransfer.DTO.Scripts
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum ScriptType
    {
        [EnumMember]
        Unknown = 0,

        [EnumMember]
        Configurator = 1,

        [EnumMember]
        Element = 2,

        [EnumMember]
        ProgramEvent = 3,

        [EnumMember]
        UserScript = 4,

        [EnumMember]
        Snippet = 5,
    }
}
