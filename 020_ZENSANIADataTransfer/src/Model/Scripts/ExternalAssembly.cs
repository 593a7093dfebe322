/*
 * Names an external assembly, with a description and an AssemblyLocation value. The strings start
 * empty rather than null.
 */
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.Model.Scripts
{
    [System.Serializable]
    public class ExternalAssembly
    {
        [DataMember]
        public AssemblyLocation AssemblyLocation { get; set; }

        [DataMember]
        public string AssemblyName { get; set; } = "";

        [DataMember]
        public string Description { get; set; } = "";
    }
}
