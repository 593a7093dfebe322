/*
 * Describes one script definition keyed by SYS_SCRIPTSKP_ID. It carries a name, description, type,
 * lock and export status, record and change audit fields, and its list of versions.
 */
using ZENSANIA.DataTransfer.Interface;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.Scripts
{
    [System.Serializable]
    [DataContract(Namespace = "OperationResult")]
    public class PeldetecScriptDefinition : IDto
    {
        [DataMember]
        public DateTime? CHG_DATE { get; set; }

        [DataMember]
        public Guid? CHG_USER { get; set; }

        [DataMember]
        public string DESCRIPTION { get; set; }

        [DataMember]
        public CustomScriptExportStatus? EXPORTSTATUS { get; set; }

        [DataMember]
        public string LFDNR { get; set; }

        [DataMember]
        public CustomScriptLockedStatus? LOCKED { get; set; }

        [DataMember]
        public string NAME { get; set; }

        [DataMember]
        public DateTime? REC_DATE { get; set; }

        [DataMember]
        public Guid? REC_USER { get; set; }

        [DataMember]
        public Guid SYS_SCRIPTSKP_ID { get; set; }

        /// <summary>
        /// Each version carries the same SYS_SCRIPTSKP_ID and may point back to this definition, so
        /// when both sides are set the object graph is cyclic.
        /// </summary>
        [DataMember]
        public List<PeldetecScriptVersions> SYS_SCRIPTSVERSIONS { get; set; }

        [DataMember]
        public ScriptType? TYPE { get; set; }
    }
}
