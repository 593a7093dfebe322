/*
 * STAMM_DGTEXTMODULE stores a required Guid key and nullable creation and change stamps; every
 * property is virtual and publicly settable.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_DGTEXTMODULE 
		{
		 public STAMM_DGTEXTMODULE() 
		{
		}
			

        public virtual Guid STAMM_DGTEXTMODULE_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
