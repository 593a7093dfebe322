/*
 * STAMM_DICTIONARY holds a Guid identifier and four nullable values; a new instance leaves each
 * nullable property null.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_DICTIONARY 
		{
		 public STAMM_DICTIONARY() 
		{
		}
			

        public virtual Guid STAMM_DICTIONARY_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
