/*
 * Note kinds exposed as a data contract named NoteType; Phone (0) is its only member.
 */
using System.Runtime.Serialization;

namespace WelriRen.ModelWCF
{
    [DataContract(Name = "NoteType")]
    public enum NoteType
    {
        [EnumMember]
        Phone = 0
    }
}
