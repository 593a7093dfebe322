/*
 * STAMM_IMAGES keeps only a Guid key and nullable REC_DATE, CHG_DATE, REC_USER and CHG_USER
 * values; the constructor is empty.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_IMAGES 
		{
		 public STAMM_IMAGES() 
		{
		}
			

        public virtual Guid STAMM_IMAGES_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
