/*
 * STAMM_DGTEMPLATEKP carries only a Guid key and four nullable stamps (REC_DATE, CHG_DATE,
 * REC_USER, CHG_USER); its constructor does nothing.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_DGTEMPLATEKP 
		{
		 public STAMM_DGTEMPLATEKP() 
		{
		}
			

        public virtual Guid STAMM_DGTEMPLATEKP_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
