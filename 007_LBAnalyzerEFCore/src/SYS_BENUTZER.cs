/*
 * User data class: a Guid key, USERNAME and USERID strings, nullable stamps, LASTLOGIN, VIEWONLY
 * and LOGIN_CHECKSUM, a link to one STAMM_KONTAKT and a list of SYS_BENUTZER_LOGIN entries. The
 * constructor gives SYS_BENUTZER_LOGINs an empty list, so login entries can be added to a new
 * instance straight away.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_BENUTZER 
		{
		 public SYS_BENUTZER() 
		{
		 SYS_BENUTZER_LOGINs = [];
		}
			

        public virtual Guid SYS_BENUTZER_ID { get; set; }
		        public virtual string USERNAME { get; set; }
		        public virtual Guid? STAMM_KONTAKT_ID { get; set; }
		        public virtual string USERID { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		        public virtual DateTime? LASTLOGIN { get; set; }
		        public virtual int? VIEWONLY { get; set; }
		        public virtual string LOGIN_CHECKSUM { get; set; }
		
			/// <summary>
			/// Object reference beside the nullable STAMM_KONTAKT_ID Guid; setting either one
			/// leaves the other unchanged within this class.
			/// </summary>
			public virtual STAMM_KONTAKT STAMM_KONTAKT { get; set; }
			public virtual IList<SYS_BENUTZER_LOGIN> SYS_BENUTZER_LOGINs { get; set; }

    }
}
