/*
 * STAMM_FIRMA_CUSTOMDEFINITION is a plain holder: a non-nullable Guid key plus nullable REC_DATE,
 * CHG_DATE, REC_USER and CHG_USER, all virtual and settable.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_FIRMA_CUSTOMDEFINITION 
		{
		 public STAMM_FIRMA_CUSTOMDEFINITION() 
		{
		}
			

        public virtual Guid STAMM_FIRMA_CUSTOMDEFINITION_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
