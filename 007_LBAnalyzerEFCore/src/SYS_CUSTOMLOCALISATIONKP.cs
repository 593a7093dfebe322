/*
 * Plain data class for SYS_CUSTOMLOCALISATIONKP: a Guid key and nullable REC_DATE, CHG_DATE,
 * REC_USER and CHG_USER, with no logic.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_CUSTOMLOCALISATIONKP 
		{
		 public SYS_CUSTOMLOCALISATIONKP() 
		{
		}
			

        public virtual Guid SYS_CUSTOMLOCALISATIONKP_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
