/*
 * Holiday calendar entry kinds, each with a German Description label; Transfered carries
 * Resturlaub, meaning remaining leave.
 */
using System.ComponentModel;

namespace WelriRen.Model
{
	public enum HolidayCalendarEventType
	{
		[Description("Urlaub")] Holiday = 010,
		[Description("Homeoffice")] Homeoffice = 020,
		[Description("Krankheitstag")] Sickday = 030,
		[Description("Resturlaub")] Transfered = 040,
		[Description("Urlaubsanspruch")] Entitlement = 050,
	}
}
