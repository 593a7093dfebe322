/*
 * Plain data class for STAMM_CLASSDICTIONARY: a settable Guid key plus nullable REC_DATE,
 * CHG_DATE, REC_USER and CHG_USER values, with no logic.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_CLASSDICTIONARY 
		{
		 public STAMM_CLASSDICTIONARY() 
		{
		}
			

        public virtual Guid STAMM_CLASSDICTIONARY_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
