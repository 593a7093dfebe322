/*
 * Data-only class for SYS_TRACELOG with a Guid key and nullable REC_DATE, REC_USER, CHG_DATE and
 * CHG_USER values.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_TRACELOG 
		{
		 public SYS_TRACELOG() 
		{
		}
			

        public virtual Guid SYS_TRACELOG_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
