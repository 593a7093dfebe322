/*
 * A changelog document: its list of entries plus an optional creation time and the version string
 * it was created with.
 */
namespace ZENSANIA.DataTransfer.DTO.Changelog
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Namespace = "ChangelogDto")]
    public class ChangelogDto
    {
        [DataMember]
        public List<ChangelogEntryDto> ChangelogEntries { get; set; }

        [DataMember]
        public DateTime? Created { get; set; }

        [DataMember]
        public string CreatedWithVersion { get; set; }
    }
}
