/*
 * Carries the Git state of a build as plain strings: repository URL, branch and commit. BuildInfo
 * refers to it.
 */
using ZENSANIA.DataTransfer.Interface;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.Releaser
{
    [System.Serializable]
    [DataContract(Namespace = "GitInfo")]
    public class GitInfo : IDto
    {
        [DataMember]
        public string RepoUrl { get; set; }

        [DataMember]
        public string Branch { get; set; }

        [DataMember]
        public string Commit { get; set; }

    }
}
