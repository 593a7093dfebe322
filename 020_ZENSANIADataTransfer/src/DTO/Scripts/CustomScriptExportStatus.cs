/*
 * Export state of a custom script; None is zero and therefore the default.
 */
namespace ZENSANIA.DataTransfer.DTO.Scripts
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum CustomScriptExportStatus
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        ExportedToUser = 1,

        [EnumMember]
        ExportedToZensania = 2,
    }
}
