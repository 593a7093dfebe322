/*
 * Data class for STAMM_FIRMA with a Guid key and nullable DateTime and Guid stamps, and no methods
 * beyond an empty constructor.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_FIRMA 
		{
		 public STAMM_FIRMA() 
		{
		}
			

        public virtual Guid STAMM_FIRMA_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
