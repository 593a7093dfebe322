/*
 * Data-only class for STAMM_PRODGRP: a Guid key plus nullable DateTime and Guid stamps, each
 * virtual and settable.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_PRODGRP 
		{
		 public STAMM_PRODGRP() 
		{
		}
			

        public virtual Guid STAMM_PRODGRP_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
