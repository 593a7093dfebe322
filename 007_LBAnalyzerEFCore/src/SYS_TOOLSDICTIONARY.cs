/*
 * Plain data class for SYS_TOOLSDICTIONARY: a required Guid key and four nullable stamp
 * properties, all virtual and settable.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_TOOLSDICTIONARY 
		{
		 public SYS_TOOLSDICTIONARY() 
		{
		}
			

        public virtual Guid SYS_TOOLSDICTIONARY_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
