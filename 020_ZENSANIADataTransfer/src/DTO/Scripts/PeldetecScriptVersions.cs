/*
 * Holds one numbered version of a script: its text, status, release comment, export id and audit
 * fields. It is keyed by SYS_SCRIPTSVERSIONS_ID and linked to its definition through
 * SYS_SCRIPTSKP_ID.
 */
using ZENSANIA.DataTransfer.Interface;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.Scripts
{
    [System.Serializable]
    [DataContract(Namespace = "OperationResult")]
    public class PeldetecScriptVersions: IDto
    {
        [DataMember]
        public DateTime? CHG_DATE { get; set; }

        [DataMember]
        public Guid? CHG_USER { get; set; }

        [DataMember]
        public Guid? EXPORTESPID { get; set; }

        [DataMember]
        public DateTime? REC_DATE { get; set; }

        [DataMember]
        public Guid? REC_USER { get; set; }

        [DataMember]
        public string RELEASECOMMENT { get; set; }

        [DataMember]
        public string SCRIPT { get; set; }

        [DataMember]
        public CustomScriptStatus? STATUS { get; set; }

        [DataMember]
        public Guid SYS_SCRIPTSKP_ID { get; set; }

        [DataMember]
        public Guid SYS_SCRIPTSVERSIONS_ID { get; set; }

        [DataMember]
        public int VERSION { get; set; }

        /// <summary>
        /// Link back to the owning definition. It can be null while SYS_SCRIPTSKP_ID is set, since
        /// nothing here ties the two together.
        /// </summary>
        [DataMember]
        virtual public PeldetecScriptDefinition PeldetecScriptDefinition { get; set; }
    }
}
