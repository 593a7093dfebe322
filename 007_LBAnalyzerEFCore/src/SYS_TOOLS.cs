/*
 * SYS_TOOLS holds a Guid key plus nullable REC_DATE, CHG_DATE, REC_USER and CHG_USER, with no
 * behaviour.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_TOOLS 
		{
		 public SYS_TOOLS() 
		{
		}
			

        public virtual Guid SYS_TOOLS_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
