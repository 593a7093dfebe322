/*
 * Joins one LbUser with that user's list of SingleLbUsing entries and an integrity check result.
 */
using ZENSANIA.DataTransfer.Enums;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.UsingAnalyser
{
    [System.Serializable]
    [DataContract(Namespace = "LbUserUsing")]
    public class LbUserUsing
    {
        [DataMember]
        public LbUser LbUser { get; set; }

        [DataMember]
        public List<SingleLbUsing> LbUsings { get; set; }

        [DataMember]
        public LoginTableIntegrityCheckResult IntegrityCheckResult { get; set; }

        /// <summary>
        /// Each new instance gets a fresh Guid at construction unless another one is assigned.
        /// </summary>
        [DataMember]
        public Guid UsingID { get; set; } = Guid.NewGuid();
    }
}
