using System;


namespace LBAnalyzerEFCore
{
	/// <summary>Entity class which represents the entity 'SYSUSERSETTINGS'.<br/><br/></summary>
	public class SYS_USERSETTINGS
	{
		/// <summary> Initializes a new instance of the <see cref="SYS_USERSETTINGS"/> class.</summary>
		public SYS_USERSETTINGS()
		{
		}

		/// <summary>
		/// Key of the record. The audit fields below are nullable, so a row may lack its creation
		/// or change time and user.
		/// </summary>
		public virtual System.Guid SYS_USERSETTINGS_ID { get; set;}

		public virtual Nullable<System.DateTime> REC_DATE { get; set;}

		public virtual Nullable<System.DateTime> CHG_DATE { get; set;}

		public virtual Nullable<System.Guid> REC_USER { get; set;}

		public virtual Nullable<System.Guid> CHG_USER { get; set;}
	}
}
