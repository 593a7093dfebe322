using System;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// Companycustomdefinition für den WevService
	/// </summary>
	public class CompanyCustomDefinitionItemWebDto
	{
		/// <summary>
		/// Description
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// CompanyCustomDefinitionID
		/// </summary>
		public Guid CompanyCustomDefinitionID { get; set; }

		/// <summary>
		/// CustomFieldName
		/// </summary>
		public string CustomFieldName { get; set; }

		/// <summary>
		/// CustomFieldDescription
		/// </summary>
		public string CustomFieldDescription { get; set; }

		/// <summary>
		/// CustomPropertyName
		/// </summary>
		public string CustomPropertyName { get; set; }

		/// <summary>
		/// CustomDataType
		/// </summary>
		public string CustomDataType { get; set; }

		/// <summary>
		/// CustomFieldLength
		/// </summary>
		public int? CustomFieldLength { get; set; }

		/// <summary>
		/// DataGroup
		/// </summary>
		public string DataGroup { get; set; }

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
		/// SequentialNumber
		/// </summary>
		public int? SequentialNumber { get; set; }

		/// <summary>
		/// CustomFieldScale
		/// </summary>
		public int? CustomFieldScale { get; set; }

		/// <summary>
		/// CreatorName
		/// </summary>
		public string CreatorName { get; set; }

		/// <summary>
		/// ModifierName
		/// </summary>
		public string ModifierName { get; set; }
	}
}
