/*
 * SYS_APPLICATIONS carries a Guid key and nullable DateTime and Guid stamps, with an empty
 * constructor and no other logic.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_APPLICATIONS 
		{
		 public SYS_APPLICATIONS() 
		{
		}
			

        public virtual Guid SYS_APPLICATIONS_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
