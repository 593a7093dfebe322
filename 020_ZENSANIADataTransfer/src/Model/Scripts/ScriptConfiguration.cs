/*
 * Groups the additional usings and external assemblies for a script. Both lists start empty, so
 * callers can add to them without null checks.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.Model.Scripts
{
    [System.Serializable]
    public class ScriptConfiguration
    {
        [DataMember]
        public List<AdditionalUsing> AdditionalUsings { get; set; } = new();

        [DataMember]
        public List<ExternalAssembly> ExternalAssemblies { get; set; } = new();
    }
}
