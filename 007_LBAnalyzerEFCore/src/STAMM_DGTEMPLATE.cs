/*
 * Holds one STAMM_DGTEMPLATE row shape: a non-nullable Guid key and nullable DateTime and Guid
 * stamp properties, with no behaviour.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_DGTEMPLATE 
		{
		 public STAMM_DGTEMPLATE() 
		{
		}
			

        public virtual Guid STAMM_DGTEMPLATE_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
