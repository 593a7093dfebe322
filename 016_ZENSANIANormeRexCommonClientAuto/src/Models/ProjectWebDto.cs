using System;
using System.Collections.Generic;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// Projektklasse für den WevService
	/// </summary>
	public class ProjectWebDto
    {
		/// <summary>
		/// InternalProjectID
		/// </summary>
		public Guid InternalProjectID { get; set; }

		/// <summary>
		/// LFDNR
		/// </summary>
		public string LFDNR { get; set; }

		/// <summary>
		/// ProjectID
		/// </summary>
		public string ProjectID { get; set; }

		/// <summary>
		/// Description
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// ProjectDate
		/// </summary>
		public DateTime? ProjectDate { get; set; }

		/// <summary>
		/// BusinessField
		/// </summary>
		public int? BusinessField { get; set; }

		/// <summary>
		/// ParentID
		/// </summary>
		public Guid? ParentID { get; set; }

		/// <summary>
		/// ProjectType
		/// </summary>
		public int? ProjectType { get; set; }

		/// <summary>
		/// Note
		/// </summary>
		public string Note { get; set; }

		/// <summary>
		/// ProjectCode
		/// </summary>
		public string ProjectCode { get; set; }

		/// <summary>
		/// Customer
		/// </summary>
		public Guid? Company2ID { get; set; }

		/// <summary>
		/// Company1ID
		/// </summary>
		public Guid? Company1ID { get; set; }

		/// <summary>
		/// OwnerID
		/// </summary>
		public Guid? OwnerID { get; set; }

		/// <summary>
		/// InstallationCountry
		/// </summary>
		public int? InstallationCountry { get; set; }

		/// <summary>
		/// IsInvalide
		/// </summary>
		public int? IsInvalide { get; set; }

		/// <summary>
		/// IsCustomerDefault
		/// </summary>
		public int? IsCustomerDefault { get; set; }

		/// <summary>
		/// Description2
		/// </summary>
		public string Description2 { get; set; }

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
		/// SFPhase
		/// </summary>
		public int? SFPhase { get; set; }

		/// <summary>
		/// SFNoProposal
		/// </summary>
		public int? SFNoProposal { get; set; }

		/// <summary>
		/// SFNoReport
		/// </summary>
		public int? SFNoReport { get; set; }

		/// <summary>
		/// SFPriority
		/// </summary>
		public int? SFPriority { get; set; }

		/// <summary>
		/// SFProjectExit
		/// </summary>
		public int? SFProjectExit { get; set; }

		/// <summary>
		/// SFProjectWon
		/// </summary>
		public int? SFProjectWon { get; set; }

		/// <summary>
		/// Protokoll als Anhang (im komprimierten Format)
		/// </summary>
		public byte[] FileData { get; set; }

		/// <summary>
		/// Komprimiert (1, 2, null)
		/// </summary>
		public int? Compressed { get; set; }

		/// <summary>
		/// ExternalId
		/// </summary>
		public string ExternalId { get; set; }

		/// <summary>
		/// LB_DYN_CREATOR_T.Publish = false
		/// </summary>
		public string CreatorName { get; set; }

		/// <summary>
		/// LB_DYN_MODIFIER_T.Publish = false
		/// </summary>
		public string ModifierName { get; set; }

		/// <summary>
		/// Custom definition values.
		/// </summary>
		public List<ProjectCustomDefinitionValueItemWebDto> CustomDefinitionValues { get; set; }
    }
}
