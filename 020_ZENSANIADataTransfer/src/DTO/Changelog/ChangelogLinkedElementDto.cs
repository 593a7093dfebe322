/*
 * Links a changelog entry to an external document by name and URL, with a title for the linked
 * element.
 */
namespace ZENSANIA.DataTransfer.DTO.Changelog
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Namespace = "ChangelogLinkedElement")]
    public class ChangelogLinkedElementDto
    {
        [DataMember]
        public string LinkedDocumentName { get; set; }

        [DataMember]
        public string LinkedDocumentUrl { get; set; }

        [DataMember]
        public string LinkedElementTitle { get; set; }
    }
}
