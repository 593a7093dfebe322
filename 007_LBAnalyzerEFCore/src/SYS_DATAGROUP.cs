/*
 * SYS_DATAGROUP holds a required Guid key plus four nullable stamp values, with an empty
 * constructor and no methods.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_DATAGROUP 
		{
		 public SYS_DATAGROUP() 
		{
		}
			

        public virtual Guid SYS_DATAGROUP_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
