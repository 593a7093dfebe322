/*
 * SYS_CUSTOMQUERIES carries only a Guid key and nullable DateTime and Guid stamp properties; the
 * constructor does nothing.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_CUSTOMQUERIES 
		{
		 public SYS_CUSTOMQUERIES() 
		{
		}
			

        public virtual Guid SYS_CUSTOMQUERIES_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
