using System;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// Angebotcustomdefinitionvalueklasse für den WevService
	/// </summary>
	public class ProposalCustomDefinitionValueItemWebDto
	{
		/// <summary>
		/// ProposalCustomValuesItemID
		/// </summary>
		public Guid ProposalCustomValuesItemID { get; set; }

		/// <summary>
		/// ProposalCustomDefinitionID
		/// </summary>
		public Guid ProposalCustomDefinitionID { get; set; }

		/// <summary>
		/// ProposalID
		/// </summary>
		public Guid ProposalID { get; set; }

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
		public ProposalCustomDefinitionItemWebDto CustomDefinitionItem { get; set; }
	}
}
