using System;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// Firmencustomdefinitionvalueklasse für den WevService
	/// </summary>
	public class CompanyCustomDefinitionValueItemWebDto
	{
		/// <summary>
		/// CustomValuesItemID
		/// </summary>
		public Guid CompanyCustomValuesItemID { get; set; }

		/// <summary>
		/// CompanyCustomDefinitionID
		/// </summary>
		public Guid CompanyCustomDefinitionID { get; set; }

		/// <summary>
		/// InternalCompanyID
		/// </summary>
		public Guid InternalCompanyID { get; set; }

		/// <summary>
		/// StringValue
		/// </summary>
		public string StringValue { get; set; }

		/// <summary>
		/// CreateDate
		/// </summary>
		public DateTime? CreateDate { get; set; }

		/// <summary>
		/// ModifyDate
		/// </summary>
		public DateTime? ModifyDate { get; set; }

		/// <summary>
		/// Creator
		/// </summary>
		public Guid? Creator { get; set; }

		/// <summary>
		/// Modifier
		/// </summary>
		public Guid? Modifier { get; set; }

		/// <summary>
		/// CreatorName
		/// </summary>
		public string CreatorName { get; set; }

		/// <summary>
		/// ModifierName
		/// </summary>
		public string ModifierName { get; set; }

		/// <summary>
		/// CustomDefinitionItem
		/// </summary>
		public CompanyCustomDefinitionItemWebDto CustomDefinitionItem { get; set; }
	}
}
