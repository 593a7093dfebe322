/*
 * Carries who requested a billing-hours export and for which product, customer, document and hour
 * ids. The list and Filter start non-null, and RequestedAtUtc defaults to the UTC time at
 * construction.
 */
using System;
using System.Collections.Generic;

namespace Taldevan.Shared.Model
{
	[Serializable]
	public class BillingHoursExportParameter
	{
		public Guid RequestingUserId { get; set; }
		public string RequestingUserName { get; set; }
		public string RequestingUserEmail { get; set; }
		public Guid ProductId { get; set; }
		public string ProductName { get; set; }
		public Guid? CustomerId { get; set; }
		public string CustomerName { get; set; }
		public string RequestOrigin { get; set; }
		public string Culture { get; set; }
		public Guid? BillingDocumentId { get; set; }
		public List<Guid> BillingHourIds { get; set; } = new List<Guid>();
		public BillingHoursExportFilter Filter { get; set; } = new BillingHoursExportFilter();
		public DateTime RequestedAtUtc { get; set; } = DateTime.UtcNow;
	}
}
