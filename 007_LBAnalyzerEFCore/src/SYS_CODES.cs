/*
 * Code-list data class: a Guid key, DATAGRP and SPRACHE strings, a nullable int LFD, a DEVAL
 * string, and nullable REC_DATE, CHG_DATE, REC_USER and CHG_USER. It has no lookup or ordering
 * logic of its own.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_CODES 
		{
		 public SYS_CODES() 
		{
		}
			

        public virtual Guid SYS_CODES_ID { get; set; }
		        public virtual string DATAGRP { get; set; }
		        public virtual string SPRACHE { get; set; }
		        public virtual int? LFD { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual string DEVAL { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
