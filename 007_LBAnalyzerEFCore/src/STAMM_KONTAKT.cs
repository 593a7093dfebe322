/*
 * Contact-style data class with a Guid key, nullable stamps, NAME and VORNAME strings and a
 * nullable int BUSIFIELD, plus a list of linked SYS_BENUTZER objects.
 */
namespace LBAnalyzerEFCore
{
    public class STAMM_KONTAKT 
		{
		 public STAMM_KONTAKT() 
		{
		 // Starting with an empty, mutable list lets callers add SYS_BENUTZER items at once
		 // without first checking SYS_BENUTZERs for null.
		 SYS_BENUTZERs = [];
		}
			

        public virtual Guid STAMM_KONTAKT_ID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		        public virtual string NAME { get; set; }
		        public virtual string VORNAME { get; set; }
		        public virtual int? BUSIFIELD { get; set; }
		
			public virtual IList<SYS_BENUTZER> SYS_BENUTZERs { get; set; }

    }
}
