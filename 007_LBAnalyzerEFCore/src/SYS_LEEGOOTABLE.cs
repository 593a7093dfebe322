/*
 * SYS_LEEGOOTABLE is a plain holder of a Guid key with nullable REC_USER, REC_DATE, CHG_USER and
 * CHG_DATE beside it.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_LEEGOOTABLE 
		{
		 public SYS_LEEGOOTABLE() 
		{
		}
			

        public virtual Guid SYS_LEEGOOTABLE_ID { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		
    }
}
