/*
 * SYS_CODES_MAPPING is a plain holder of a Guid key and nullable DateTime and Guid stamps; its
 * constructor is empty.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_CODES_MAPPING 
		{
		 public SYS_CODES_MAPPING() 
		{
		}
			

        public virtual Guid SYS_CODES_MAPPING_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
