/*
 * Resources that can be requested; UserManual is its only member.
 */
namespace ZENSANIA.DataTransfer.DTO.LB
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum RequestRessource
    {
        [EnumMember]
        UserManual = 10,
    }
}
