/*
 * Login entry data class: a Guid key, nullable SYS_BENUTZER_ID, LOGIN_DATE, CHECKSUM string,
 * nullable stamps, a nullable int TYPE, and a back-reference to one SYS_BENUTZER.
 */
namespace LBAnalyzerEFCore
{
    public class SYS_BENUTZER_LOGIN 
		{
		 public SYS_BENUTZER_LOGIN() 
		{
		}
			

        public virtual Guid SYS_BENUTZER_LOGIN_ID { get; set; }
		        public virtual Guid? SYS_BENUTZER_ID { get; set; }
		        public virtual DateTime? LOGIN_DATE { get; set; }
		        public virtual string CHECKSUM { get; set; }
		        public virtual DateTime? REC_DATE { get; set; }
		        public virtual DateTime? CHG_DATE { get; set; }
		        public virtual Guid? REC_USER { get; set; }
		        public virtual Guid? CHG_USER { get; set; }
		                public virtual int? TYPE { get; set; }
		
			/// <summary>
			/// Object reference kept beside the SYS_BENUTZER_ID value; neither setter updates the
			/// other, so callers set both if they need them to match.
			/// </summary>
			public virtual SYS_BENUTZER SYS_BENUTZER
			    {
			       set;
			       get;
			    }

    }
}
