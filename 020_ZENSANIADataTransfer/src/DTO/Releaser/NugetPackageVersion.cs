using ZENSANIA.DataTransfer.Interface;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.Releaser
{
    [System.Serializable]
    [DataContract(Namespace = "NugetPackageVersion")]
    public class NugetPackageVersion : IDto
    {
        /// <summary>
        /// Where a package version was read from; the numeric values are part of the serialised
        /// form.
        /// </summary>
        [DataContract]
        public enum PackageSource : int
        {
            /// <summary>
            /// packages.config. The version is located in the attribute 'version' of the node 'package'.
            /// </summary>
            [EnumMember] PackageConfig = 10,
            /// <summary>
            /// *.csproj/*.vbproj File. (Installed via PackageReference Node)
            /// The version is located in the attribute 'Version'.
            /// </summary>
            [EnumMember] ProjectFile = 20
        }

        [DataMember]
        public string PackageID { get; set; }

        [DataMember]
        public string Version { get; set; }

        /// <summary>
        /// .NETFramework 4.7.1, net6.0
        /// </summary>
        [DataMember]
        public string TargetFramework { get; set; }

        [DataMember]
        public string SourceFile { get; set; }

        [DataMember]
        public PackageSource Source { get; set; }

    }
}
