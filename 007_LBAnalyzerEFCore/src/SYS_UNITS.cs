using System;


namespace LBAnalyzerEFCore
{
	/// <summary>Entity class which represents the entity 'SYSUNITS'.<br/><br/></summary>
	public class SYS_UNITS
	{
		/// <summary> Initializes a new instance of the <see cref="SYS_UNITS"/> class.</summary>
		public SYS_UNITS()
		{
		}

		/// <summary>
		/// Key of the record. Members are virtual so Entity Framework Core proxies can override
		/// them; the audit fields may stay null.
		/// </summary>
		public virtual System.Guid SYS_UNITS_ID { get; set;}

		public virtual Nullable<System.DateTime> REC_DATE { get; set;}

		public virtual Nullable<System.DateTime> CHG_DATE { get; set;}

		public virtual Nullable<System.Guid> REC_USER { get; set;}

		public virtual Nullable<System.Guid> CHG_USER { get; set;}
	}
}
