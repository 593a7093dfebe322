using System;
using System.Collections.Generic;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// Angebotsklasse für den WevService
	/// </summary>
	public class ProposalWebDto
    {
		/// <summary>
		/// InternalProposalID
		/// </summary>
		public Guid InternalProposalID { get; set; }

		/// <summary>
		/// LFDNR
		/// </summary>
		public string LFDNR { get; set; }

		/// <summary>
		/// ProposalID
		/// </summary>
		public string ProposalID { get; set; }

		/// <summary>
		/// ProjectID
		/// </summary>
		public Guid? ProjectID { get; set; }

		/// <summary>
		/// ProposalType
		/// </summary>
		public int? ProposalType { get; set; }

		/// <summary>
		/// ProposalIDOrigin
		/// </summary>
		public string ProposalIDOrigin { get; set; }

		/// <summary>
		/// OrderVolumePercent
		/// </summary>
		public double? OrderVolumePercent { get; set; }

		/// <summary>
		/// OrderVolume
		/// </summary>
		public double? OrderVolume { get; set; }

		/// <summary>
		/// OrderProbability
		/// </summary>
		public double? OrderProbability { get; set; }

		/// <summary>
		/// OrderVolumeCurrency
		/// </summary>
		public string OrderVolumeCurrency { get; set; }

		/// <summary>
		/// OrderDateForecast
		/// </summary>
		public DateTime? OrderDateForecast { get; set; }

		/// <summary>
		/// StatusFixed
		/// </summary>
		public int? StatusFixed { get; set; }

		/// <summary>
		/// StatusBA
		/// </summary>
		public int? StatusBA { get; set; }

		/// <summary>
		/// StatusGK
		/// </summary>
		public int? StatusGK { get; set; }

		/// <summary>
		/// StatusLK
		/// </summary>
		public Guid? StatusLK { get; set; }

		/// <summary>
		/// Validity
		/// </summary>
		public string Validity { get; set; }

		/// <summary>
		/// Owner1ID
		/// </summary>
		public Guid? Owner1ID { get; set; }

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
		/// Company3ID
		/// </summary>
		public Guid? Company3ID { get; set; }

		/// <summary>
		/// Person3ID
		/// </summary>
		public Guid? Person3ID { get; set; }

		/// <summary>
		/// Role3
		/// </summary>
		public int? Role3 { get; set; }

		/// <summary>
		/// Company4ID
		/// </summary>
		public Guid? Company4ID { get; set; }

		/// <summary>
		/// Person4ID
		/// </summary>
		public Guid? Person4ID { get; set; }

		/// <summary>
		/// Role4
		/// </summary>
		public int? Role4 { get; set; }

		/// <summary>
		/// CreationDate
		/// </summary>
		public DateTime? CreationDate { get; set; }

		/// <summary>
		/// InquiryDate
		/// </summary>
		public DateTime? InquiryDate { get; set; }

		/// <summary>
		/// ResubmissionDate
		/// </summary>
		public DateTime? ResubmissionDate { get; set; }

		/// <summary>
		/// CommitmentDate
		/// </summary>
		public DateTime? CommitmentDate { get; set; }

		/// <summary>
		/// CustomerDeliveryDateInfo
		/// </summary>
		public string CustomerDeliveryDateInfo { get; set; }

		/// <summary>
		/// ReferenceDate
		/// </summary>
		public DateTime? ReferenceDate { get; set; }

		/// <summary>
		/// ReleaseDate
		/// </summary>
		public DateTime? ReleaseDate { get; set; }

		/// <summary>
		/// BasicCurrency
		/// </summary>
		public string BasicCurrency { get; set; }

		/// <summary>
		/// TargetCurrency
		/// </summary>
		public string TargetCurrency { get; set; }

		/// <summary>
		/// ExchangeRate
		/// </summary>
		public double? ExchangeRate { get; set; }

		/// <summary>
		/// Title
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// ProductCode
		/// </summary>
		public string ProductCode { get; set; }

		/// <summary>
		/// VariantCode
		/// </summary>
		public string VariantCode { get; set; }

		/// <summary>
		/// BusinessField
		/// </summary>
		public int? BusinessField { get; set; }

		/// <summary>
		/// ProposalBoolString
		/// </summary>
		public string ProposalBoolString { get; set; }

		/// <summary>
		/// OrderNumber
		/// </summary>
		public string OrderNumber { get; set; }

		/// <summary>
		/// Language1
		/// </summary>
		public string Language1 { get; set; }

		/// <summary>
		/// CommissionNumber
		/// </summary>
		public string CommissionNumber { get; set; }

		/// <summary>
		/// Owner2ID
		/// </summary>
		public Guid? Owner2ID { get; set; }

		/// <summary>
		/// Owner3ID
		/// </summary>
		public Guid? Owner3ID { get; set; }

		/// <summary>
		/// OrderDate
		/// </summary>
		public DateTime? OrderDate { get; set; }

		/// <summary>
		/// CustomerDeliveryDate
		/// </summary>
		public DateTime? CustomerDeliveryDate { get; set; }

		/// <summary>
		/// ProposalIDMainNumber
		/// </summary>
		public string ProposalIDMainNumber { get; set; }

		/// <summary>
		/// ProposalIDIndexNumber
		/// </summary>
		public string ProposalIDIndexNumber { get; set; }

		/// <summary>
		/// PersonSignature2ID
		/// </summary>
		public Guid? PersonSignature2ID { get; set; }

		/// <summary>
		/// product
		/// </summary>
		public int? Product { get; set; }

		/// <summary>
		/// probability
		/// </summary>
		public int? Probability { get; set; }

		/// <summary>
		/// order_award
		/// </summary>
		public int? OrderAward { get; set; }

		/// <summary>
		/// PersonSignature1ID
		/// </summary>
		public Guid? PersonSignature1ID { get; set; }

		/// <summary>
		/// InstallationCountry
		/// </summary>
		public int? InstallationCountry { get; set; }

		/// <summary>
		/// IsTechnicalReleased
		/// </summary>
		public int? IsTechnicalReleased { get; set; }

		/// <summary>
		/// Language2
		/// </summary>
		public string Language2 { get; set; }

		/// <summary>
		/// ArchiveStatus
		/// </summary>
		public int? ArchiveStatus { get; set; }

		/// <summary>
		/// HasConcurrentEngineering
		/// </summary>
		public int? HasConcurrentEngineering { get; set; }

		/// <summary>
		/// TravelModeLockID
		/// </summary>
		public Guid? TravelModeLockID { get; set; }

		/// <summary>
		/// IsLockedByTravelMode
		/// </summary>
		public int? IsLockedByTravelMode { get; set; }

		/// <summary>
		/// RepresentativePersonID
		/// </summary>
		public Guid? RepresentativePersonID { get; set; }

		/// <summary>
		/// RepresentativeCompanyID
		/// </summary>
		public Guid? RepresentativeCompanyID { get; set; }

		/// <summary>
		/// CopyProcessUserID
		/// </summary>
		public Guid? CopyProcessUserID { get; set; }

		/// <summary>
		/// CopyProcessDate
		/// </summary>
		public DateTime? CopyProcessDate { get; set; }

		/// <summary>
		/// CopyProcessKind
		/// </summary>
		public int? CopyProcessKind { get; set; }

		/// <summary>
		/// Protokoll als Anhang (im komprimierten Format)
		/// </summary>
		public byte[] FileData { get; set; }

		/// <summary>
		/// CopyProcessEntity
		/// </summary>
		public Guid? CopyProcessEntity { get; set; }

		/// <summary>
		/// HasPricingRequirementInheritance
		/// </summary>
		public int? HasPricingRequirementInheritance { get; set; }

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
		/// IncoCountry
		/// </summary>
		public int? IncoCountry { get; set; }

		/// <summary>
		/// IncoTerms
		/// </summary>
		public int? IncoTerms { get; set; }

		/// <summary>
		/// IncoToLocation
		/// </summary>
		public int? IncoToLocation { get; set; }

		/// <summary>
		/// BasicIncoTerms
		/// </summary>
		public int? BasicIncoTerms { get; set; }

		/// <summary>
		/// BasicIncoToLocation
		/// </summary>
		public int? BasicIncoToLocation { get; set; }

		/// <summary>
		/// ShowIncoTerms
		/// </summary>
		public int? ShowIncoTerms { get; set; }

		/// <summary>
		/// ComponentCount
		/// </summary>
		public int? ComponentCount { get; set; }

		/// <summary>
		/// ProposalIDTrackNumber
		/// </summary>
		public int? ProposalIDTrackNumber { get; set; }

		/// <summary>
		/// Komprimiert (1, 2, null)
		/// </summary>
		public int? Compressed { get; set; }

		/// <summary>
		/// ExternalId
		/// </summary>
		public string ExternalId { get; set; }

		/// <summary>
		/// ValueSources
		/// </summary>
		public string ValueSources { get; set; }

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
		public List<ProposalCustomDefinitionValueItemWebDto> CustomDefinitionValues { get; set; }
	}
}
