/*
 * Top-level usage report for one customer, holding the per-user usings for the span from FromDate
 * to ToDate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.UsingAnalyser
{
    [System.Serializable]
    [DataContract(Namespace = "LbUsingReport")]
    public class LbUsingReport
    {
        [DataMember]
        public Guid LbCustomerId { get; set; }

        /// <summary>
        /// Defaults to local time (DateTime.Now) at construction, and ReportID defaults to a new
        /// Guid, so each report gets its own id and timestamp.
        /// </summary>
        [DataMember]
        public DateTime ReportGenerationDate { get; set; } = DateTime.Now;

        [DataMember]
        public Guid ReportID { get; set; } = Guid.NewGuid();

        [DataMember]
        public List<LbUserUsing> Usings { get; set; }

        [DataMember]
        public DateTime FromDate { get; set; }

        [DataMember]
        public DateTime ToDate { get; set; }
    }
}
