/*
 * SYS_TRANSLATION is a plain holder of a Guid key and nullable REC_DATE, CHG_DATE, REC_USER and
 * CHG_USER properties.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_TRANSLATION 
		{
		 public SYS_TRANSLATION() 
		{
		}
			

        public virtual Guid SYS_TRANSLATION_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
