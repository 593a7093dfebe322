/*
 * Empty-bodied data class for STAMM_DGTEMPLATEKPMATRIX, exposing a Guid key and nullable REC_DATE,
 * CHG_DATE, REC_USER and CHG_USER properties.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_DGTEMPLATEKPMATRIX 
		{
		 public STAMM_DGTEMPLATEKPMATRIX() 
		{
		}
			

        public virtual Guid STAMM_DGTEMPLATEKPMATRIX_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		
    }
}
