/*
 * Wraps a list of SingleFileInfo entries, one for each file.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.Releaser
{
    [System.Serializable]
    [DataContract(Namespace = "ZipFileContent")]
    public class ZipFileContent
    {
        [DataMember]
        public List<SingleFileInfo> SingleFileInfos { get; set; }
    }
}
