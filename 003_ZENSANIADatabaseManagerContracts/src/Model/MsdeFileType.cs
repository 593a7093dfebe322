/*
 * Distinguishes the kinds of MsdeFile entries: file, folder, root and an Error value. The explicit
 * numbers and EnumMember attributes fix how each member crosses the data contract.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ZENSANIA.DatabaseManager.Contracts.Model
{
    /// <summary>
    /// Possible types of a <see cref="MsdeFile"/>.
    /// </summary>
    [DataContract]
    public enum MsdeFileType
    {
        [EnumMember]
        [Description("File")] 
        File = 0,

        [EnumMember]
        [Description("Folder")] 
        Folder = 1,

        [EnumMember]
        [Description("Root")] 
        Root = 2,

        [EnumMember]
        [Description("Error")] 
        Error = 3
    }
}
