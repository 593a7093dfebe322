/*
 * Data-only class for SYS_COMPLEMENTTABLES with a Guid key and nullable REC_DATE, CHG_DATE,
 * REC_USER and CHG_USER properties.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_COMPLEMENTTABLES 
		{
		 public SYS_COMPLEMENTTABLES() 
		{
		}
			

        public virtual Guid SYS_COMPLEMENTTABLES_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
