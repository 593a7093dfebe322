/*
 * Describes the script configuration as plain serializable data: a list of external assemblies,
 * each with a location, a name and a description, and a list of additional using directives, each
 * with a name and a description. The classes hold values only and contain no logic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.LB
{
    [Serializable]
    public class ScriptConfiguration
    {
        /// <summary>
        /// Both lists start empty rather than null, so a newly constructed configuration can be
        /// enumerated or appended to directly.
        /// </summary>
        [DataMember]
        public List<ExternalAssembly> ExternalAssemblies { get; set; } = new List<ExternalAssembly>();
        [DataMember]
        public List<AdditionalUsing> AdditionalUsings { get; set; } = new List<AdditionalUsing>();
    }
    
    [Serializable]
    public class ExternalAssembly
    {
        /// <summary>
        /// Without an initializer, a new instance gets LocalFolder, the enum's first member with
        /// value zero.
        /// </summary>
        [DataMember]
        public AssemblyLocation AssemblyLocation { get; set; }
        [DataMember]
        public string AssemblyName { get; set; } = "";
        [DataMember]        
        public string Description { get; set; } = "";
    }

    [Serializable]
    public class AdditionalUsing
    {
        [DataMember]        
        public string Name { get; set; } = "";
        [DataMember]
        public string Description { get; set; } = "";
    }
    
    /// <summary>
    /// Members have no explicit values, so they are numbered from zero in declaration order, and
    /// inserting or reordering members changes those numbers.
    /// </summary>
    [Serializable]
    public enum AssemblyLocation
    {
        /// <summary>
        /// Локальная папка.
        /// </summary>
        [DataMember]
        LocalFolder,
        /// <summary>
        /// GAC - global assembly cache . 
        /// </summary>
        [DataMember]
        GlobalAssemblyCache,
        [DataMember]
        MicrosoftNETCoreApp,
        [DataMember]
        MicrosoftWindowsDesktopApp,
        [DataMember]
        MicrosoftAspNetCoreAll,
        [DataMember]
        MicrosoftAspNetCoreApp,
    }
}
