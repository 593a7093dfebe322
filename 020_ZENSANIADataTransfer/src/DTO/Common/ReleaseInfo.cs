namespace ZENSANIA.DataTransfer.DTO.Common
{
    using ZENSANIA.DataTransfer.DTO.Releaser;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using ZENSANIA.DataTransfer.Interface;

    /// <summary>
    /// Build metadata for a release, including the git state of each submodule.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "ReleaseInfo")]
    public class ReleaseInfo : IDto 
    {
        [DataMember]
        public DateTime BuildDate { get; set; }

        [DataMember]
        public GitInfo GitInfo { get; set; }

        [DataMember]
        public List<GitInfo> Submodules { get; set; }

        [DataMember]
        public ModuleVersion Version { get; set; }

        public ReleaseInfo()
        {
            // Starts as an empty list, so callers can add submodules without a null check.
            Submodules = new List<GitInfo>();
        }
    }
}
