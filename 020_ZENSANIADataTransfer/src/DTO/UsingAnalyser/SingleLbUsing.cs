/*
 * Records one usage: when it happened, which table, the analysis type, an integrity check result
 * and an optional login type.
 */
using ZENSANIA.DataTransfer.Enums;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.UsingAnalyser
{
    [System.Serializable]
    [DataContract(Namespace = "SingleLbUsing")]
    public class SingleLbUsing
    {
        [DataMember]
        public LbUsageAnlysisType AnalysisType { get; set; }

        [DataMember]
        public LoginTableIntegrityCheckResult IntegrityCheckResult { get; set; }

        /// <summary>
        /// Nullable, so this may be left unset.
        /// </summary>
        [DataMember]
        public LoginAnalysisType? LoginType { get; set; }

        [DataMember]
        public string TableName { get; set; }

        [DataMember]
        public DateTime UsingDate { get; set; }
    }
}
