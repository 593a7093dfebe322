using System;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// Proposaldocumentklasse für den WevService
	/// </summary>
	public class ProposalDocumentWebDto
    {
		/// <summary>
		/// ProposalTextID
		/// </summary>
		public Guid ProposalTextID { get; set; }

		/// <summary>
		/// InternalProposalID
		/// </summary>
		public Guid? InternalProposalID { get; set; }

		/// <summary>
		/// SequentialNumber
		/// </summary>
		public int? SequentialNumber { get; set; }

		/// <summary>
		/// language
		/// </summary>
		public string Language { get; set; }

		/// <summary>
		/// TemplateName
		/// </summary>
		public string TemplateName { get; set; }

		/// <summary>
		/// TemplateSet
		/// </summary>
		public string TemplateSet { get; set; }

		/// <summary>
		/// TemplateType
		/// </summary>
		public string TemplateType { get; set; }

		/// <summary>
		/// DocType
		/// </summary>
		public int? DocType { get; set; }

		/// <summary>
		/// Description
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Remark
		/// </summary>
		public string Remark { get; set; }

		/// <summary>
		/// IsReleased
		/// </summary>
		public int? IsReleased { get; set; }

		/// <summary>
		/// Company1ID
		/// </summary>
		public Guid? Company1ID { get; set; }

		/// <summary>
		/// Person1ID
		/// </summary>
		public Guid? Person1ID { get; set; }

		/// <summary>
		/// Company2ID
		/// </summary>
		public Guid? Company2ID { get; set; }

		/// <summary>
		/// Person2ID
		/// </summary>
		public Guid? Person2ID { get; set; }

		/// <summary>
		/// CanDoSubsequentialGenerationOfDocuments
		/// </summary>
		public int? CanDoSubsequentialGenerationOfDocuments { get; set; }

		/// <summary>
		/// Filedata
		/// </summary>
		public byte[] Filedata { get; set; }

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
		/// RecordType
		/// </summary>
		public int? RecordType { get; set; }

		/// <summary>
		/// Parent
		/// </summary>
		public Guid? Parent { get; set; }

		/// <summary>
		/// CopyRelevant
		/// </summary>
		public int? CopyRelevant { get; set; }

		/// <summary>
		/// Compressed
		/// </summary>
		public int? Compressed { get; set; }

		/// <summary>
		/// SecondLanguage
		/// </summary>
		public string SecondLanguage { get; set; }

		/// <summary>
		/// ProfileID
		/// </summary>
		public Guid? ProfileID { get; set; }

		/// <summary>
		/// LB_DYN_CREATOR_T.Publish = false
		/// </summary>
		public string CreatorName { get; set; }

		/// <summary>
		/// LB_DYN_MODIFIER_T.Publish = false
		/// </summary>
		public string ModifierName { get; set; }
    }
}
