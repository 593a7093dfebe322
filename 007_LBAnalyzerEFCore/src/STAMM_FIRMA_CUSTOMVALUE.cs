/*
 * Plain data class for STAMM_FIRMA_CUSTOMVALUE: a Guid key and four nullable stamp properties,
 * with no validation or behaviour.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_FIRMA_CUSTOMVALUE 
		{
		 public STAMM_FIRMA_CUSTOMVALUE() 
		{
		}
			

        public virtual Guid STAMM_FIRMA_CUSTOMVALUE_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
