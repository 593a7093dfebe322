/*
 * SYS_CUSTOMCLAIMS stores a Guid key and four nullable stamp values, all virtual and publicly
 * settable, with no logic.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_CUSTOMCLAIMS 
		{
		 public SYS_CUSTOMCLAIMS() 
		{
		}
			

        public virtual Guid SYS_CUSTOMCLAIMS_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
