/*
 * Describes one file and its metadata, such as paths, dates, size, hash, company and version
 * texts. The file version is stored both as FileVersionString and as ModuleVersion; the
 * unserialized FileVersion property only converts between them.
 */
using System;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace ZENSANIA.DataTransfer.DTO.Releaser
{
    [System.Serializable]
    [DataContract(Namespace = "SingleFileInfo")]
    public class SingleFileInfo
    {
        [DataMember]
        public string BaseDirectory { get; set; }

        [DataMember]
        public string CompanyName { get; set; }

        [DataMember]
        public DateTime? CreationDate { get; set; }

        [DataMember]
        public string DirectoryPath { get; set; }

        [DataMember]
        public string FileDescription { get; set; }

        [DataMember]
        public string FileExtension { get; set; }

        [DataMember]
        public string FileHash { get; set; }

        [DataMember]
        public string Filename { get; set; }

        [IgnoreDataMember]
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public Version FileVersion
        {
            get
            {
                // Parses FileVersionString on every read and returns null when it is blank. new
                // Version throws on text that is not a valid version.
                if(string.IsNullOrWhiteSpace(FileVersionString)) { return null; }

                return new Version(FileVersionString);
            }
            set
            {
                // Setting fills both serialized fields from one value, and null clears both.
                // Assigning FileVersionString directly does not update ModuleVersion.
                FileVersionString = value?.ToString();
                ModuleVersion = (value == null) ? null : new ModuleVersion(value);
            }
        }

        [DataMember]
        public string FileVersionString { get; set; }

        [DataMember]
        public string InternalName { get; set; }

        [DataMember]
        public DateTime? ModifyDate { get; set; }

        [DataMember]
        public ModuleVersion ModuleVersion { get; set; }

        [DataMember]
        public string ProductVersion { get; set; }

        [DataMember]
        public string RelativeFilePath { get; set; }

        [DataMember]
        public long? Size { get; set; }

        [DataMember]
        public string SourceFullFilePath { get; set; }

    }
}
