/*
 * Log entry data class: a Guid key, EVENT, DATA_1 and DATA_2 strings, and nullable REC_DATE,
 * CHG_DATE, REC_USER and CHG_USER, with no formatting or writing logic.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_LOG 
		{
		 public SYS_LOG() 
		{
		}
			

        public virtual Guid SYS_LOG_ID { get; set; }
		        public virtual string EVENT { get; set; }
		        public virtual string DATA_1 { get; set; }
		        public virtual string DATA_2 { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
