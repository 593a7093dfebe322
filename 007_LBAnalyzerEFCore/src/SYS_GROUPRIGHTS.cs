/*
 * SYS_GROUPRIGHTS stores a Guid key and nullable REC_USER, REC_DATE, CHG_USER and CHG_DATE values,
 * with no behaviour.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_GROUPRIGHTS 
		{
		 public SYS_GROUPRIGHTS() 
		{
		}
			

        public virtual Guid SYS_GROUPRIGHTS_ID { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		
    }
}
