using System;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// Projektcustomdefinitionvalueklasse für den WevService
	/// </summary>
	public class ProjectCustomDefinitionValueItemWebDto
	{
		/// <summary>
		/// ProjectCustomValuesItemID
		/// </summary>
		public Guid ProjectCustomValuesItemID { get; set; }

		/// <summary>
		/// ProjectCustomDefinitionID
		/// </summary>
		public Guid ProjectCustomDefinitionID { get; set; }

		/// <summary>
		/// ProjectID
		/// </summary>
		public Guid ProjectID { get; set; }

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
		public ProjectCustomDefinitionItemWebDto CustomDefinitionItem { get; set; }
	}
}
