/*
 * Holds one file's name, hash, size, file version text, and creation and last-modified times.
 * BuildInfo keeps a list of these.
 */
using ZENSANIA.DataTransfer.Interface;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.Releaser
{
    [System.Serializable]
    [DataContract(Namespace = "FileInfo")]
    public class FileInfo : IDto
    {
        /// <summary>
        /// Both timestamps are nullable and may be absent.
        /// </summary>
        [DataMember]
        public DateTime? Created { get; set; }

        [DataMember]
        public string FileHash { get; set; }

        [DataMember]
        public string Filename { get; set; }

        [DataMember]
        public long FileSize { get; set; }

        [DataMember]
        public string FileVersion { get; set; }

        [DataMember]
        public DateTime? LastModified { get; set; }
    }
}
