/*
 * Plain data class for STAMM_TEXT, holding a required Guid key and nullable REC_DATE, CHG_DATE,
 * REC_USER and CHG_USER.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_TEXT 
		{
		 public STAMM_TEXT() 
		{
		}
			

        public virtual Guid STAMM_TEXT_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
