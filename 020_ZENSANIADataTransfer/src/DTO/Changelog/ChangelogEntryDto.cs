/*
 * One changelog entry, identified by a Guid and a running Number, carrying title, details,
 * component, version, time, a Type and an optional Severity, plus linked documents.
 */
namespace ZENSANIA.DataTransfer.DTO.Changelog
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Namespace = "ChangelogEntryDto")]
    public class ChangelogEntryDto
    {
        [DataMember]
        public Guid ChangelogEntryID { get; set; }

        [DataMember]
        public string Component { get; set; }

        [DataMember]
        public string Details { get; set; }

        [DataMember]
        public List<ChangelogLinkedElementDto> LinkedElements { get; set; }

        [DataMember]
        public int Number { get; set; }

        /// <summary>
        /// Nullable, so an entry may have no severity, while Type always holds a value and defaults
        /// to Addition (0).
        /// </summary>
        [DataMember]
        public ChangelogSeverity? Severity { get; set; }

        [DataMember]
        public DateTime Time { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public ChangelogType Type { get; set; }

        [DataMember]
        public string Version { get; set; }
    }
}
