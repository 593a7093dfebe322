/*
 * SYS_SCRIPTSTESTASSIGNMENTS is a behaviour-free holder of a non-nullable Guid key plus nullable
 * REC_DATE, CHG_DATE, REC_USER and CHG_USER properties.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_SCRIPTSTESTASSIGNMENTS 
		{
		 public SYS_SCRIPTSTESTASSIGNMENTS() 
		{
		}
			

        public virtual Guid SYS_SCRIPTSTESTASSIGNMENTS_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
