/*
 * Data-only class for SYS_DATABASEPERMISSION with a Guid key and nullable REC_DATE, CHG_DATE,
 * REC_USER and CHG_USER, and no checks.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_DATABASEPERMISSION 
		{
		 public SYS_DATABASEPERMISSION() 
		{
		}
			

        public virtual Guid SYS_DATABASEPERMISSION_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
