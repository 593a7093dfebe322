/*
 * Data-only class: the Guid key STAMM_DGCOMMENT_ID plus nullable REC_DATE, CHG_DATE, REC_USER and
 * CHG_USER properties, all freely settable.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_DGCOMMENT 
		{
		 public STAMM_DGCOMMENT() 
		{
		}
			

        public virtual Guid STAMM_DGCOMMENT_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
