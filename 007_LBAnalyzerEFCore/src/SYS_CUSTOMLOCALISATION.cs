/*
 * SYS_CUSTOMLOCALISATION is a data-only holder of a Guid key and four nullable stamps, each
 * virtual with public setters.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_CUSTOMLOCALISATION 
		{
		 public SYS_CUSTOMLOCALISATION() 
		{
		}
			

        public virtual Guid SYS_CUSTOMLOCALISATION_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
