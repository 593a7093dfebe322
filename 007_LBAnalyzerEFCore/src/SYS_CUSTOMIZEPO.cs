/*
 * Behaviour-free class for SYS_CUSTOMIZEPO, exposing a Guid key and nullable REC_DATE, CHG_DATE,
 * REC_USER and CHG_USER.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_CUSTOMIZEPO 
		{
		 public SYS_CUSTOMIZEPO() 
		{
		}
			

        public virtual Guid SYS_CUSTOMIZEPO_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
