// Missing from the repository: BillingHoursExportParameter.Filter names it and nothing reads its members.
using System;

namespace Taldevan.Shared.Model
{
	/// <summary>
	/// Filter sent with a billing hours export; it carries no criteria of its own yet.
	/// </summary>
	[Serializable]
	public class BillingHoursExportFilter
	{
	}
}
