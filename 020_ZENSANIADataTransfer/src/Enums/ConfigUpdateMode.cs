/*
 * Configuration change kinds: Add, Update, Remove and Edited, numbered in steps of ten from 10.
 */
namespace ZENSANIA.DataTransfer.Enums
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum ConfigUpdateMode
    {
        [EnumMember]
        Add = 10,

        [EnumMember]
        Update = 20,

        [EnumMember]
        Remove = 30,

        [EnumMember]
        Edited = 40,
    }
}
