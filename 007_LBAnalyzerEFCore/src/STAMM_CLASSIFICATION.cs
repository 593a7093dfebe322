/*
 * STAMM_CLASSIFICATION is a logic-free holder of a Guid key and four nullable values: two DateTime
 * stamps and two Guid user references.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_CLASSIFICATION 
		{
		 public STAMM_CLASSIFICATION() 
		{
		}
			

        public virtual Guid STAMM_CLASSIFICATION_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
