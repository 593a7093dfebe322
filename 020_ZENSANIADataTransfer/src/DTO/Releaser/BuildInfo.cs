/*
 * Records one build: its name, version, releaser configuration, creation time, Windows user and
 * workstation, along with its files, NuGet package versions and Git state, all as serializable
 * data members.
 */
using ZENSANIA.DataTransfer.Interface;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.Releaser
{
    [System.Serializable]
    [DataContract(Namespace = "BuildInfo")]
    public class BuildInfo : IDto
    {
        [DataMember]
        public DateTime? Created { get; set; }

        /// <summary>
        /// One entry per file, each with its own hash, size, version and dates.
        /// </summary>
        [DataMember]
        public List<FileInfo> Files { get; set; }

        [DataMember]
        public List<NugetPackageVersion> NugetPackageVersions { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ReleaserConfiguration { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public string WindowsUser { get; set; }

        [DataMember]
        public string WorkstationName { get; set; }

        /// <summary>
        /// Repository URL, branch and commit; may be null when no Git data was attached.
        /// </summary>
        [DataMember]
        public GitInfo GitInfo { get; set; }
    }
}
