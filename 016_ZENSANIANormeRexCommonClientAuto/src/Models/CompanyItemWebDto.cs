/*
 * Carries one company record for the web service as plain auto-properties with no logic, so every
 * value stays exactly as the caller sets it. Reference-type members and nullable value types
 * default to null, so a field left unset is distinguishable from zero or empty.
 * CustomDefinitionValues is a list of CompanyCustomDefinitionValueItemWebDto, each holding its own
 * InternalCompanyID, a CompanyCustomDefinitionID and optionally the nested definition item. The
 * list is never created here, so it is null until a caller assigns it.
 */
using System;
using System.Collections.Generic;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// Companyklasse für den WevService
	/// </summary>
	public class CompanyItemWebDto
    {
        /// <summary>
        /// A non-nullable Guid, so a newly created instance holds Guid.Empty rather than null here.
        /// </summary>
        public Guid InternalCompanyID { get; set; }
        /// <summary>
        /// A string kept separately from the Guid key InternalCompanyID; nothing here derives one
        /// from the other.
        /// </summary>
        public string CompanyID { get; set; }
        /// <summary>
        /// Nullable int codes: null means no value, distinct from 0.
        /// </summary>
        public Int32? BusinessField { get; set; }
        public Int32? CompanyType { get; set; }
        public string MatchCode { get; set; }
        public string VATIdentificationNumber { get; set; }
        public string CompanyTitle { get; set; }
        public string Name1 { get; set; }
        public string Name2 { get; set; }
        public string Name3 { get; set; }
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string PostOfficeBox { get; set; }
        public Int32? Country { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string ZipCodeForPostOfficeBox { get; set; }
        public string Town { get; set; }
        public string Telephone1 { get; set; }
        public string Telephone2 { get; set; }
        public string Fax { get; set; }
        public string Note { get; set; }
        public Int32? SalesRegion { get; set; }
        /// <summary>
        /// Nullable Guids; RepresentativePersonID has the same type as
        /// PersonItemWebDto.InternalPersonID apart from nullability.
        /// </summary>
        public Guid? RepresentativeCompanyID { get; set; }
        public Guid? RepresentativePersonID { get; set; }
        /// <summary>
        /// Typed as a nullable int, not bool, so callers compare numbers and null stays a separate
        /// third state.
        /// </summary>
        public Int32? IsPassive { get; set; }
        public string Email { get; set; }
        public string WebSite { get; set; }
        /// <summary>
        /// UserField1 to UserField10 are independent strings with no length or format rule enforced
        /// here.
        /// </summary>
        public string UserField1 { get; set; }
        public string UserField2 { get; set; }
        public string UserField3 { get; set; }
        public string UserField4 { get; set; }
        public string UserField5 { get; set; }
        public string UserField6 { get; set; }
        public string UserField7 { get; set; }
        public string UserField8 { get; set; }
        public string UserField9 { get; set; }
        public string UserField10 { get; set; }
        public string TargetCurrency { get; set; }
        public string Language { get; set; }
        public Int32? CustomerPriceGroup { get; set; }
        public Int32? IsInterestedParty { get; set; }
        public Int32? TermOfPayment { get; set; }
        public Int32? TermOfDelivery { get; set; }
        public Int32? TypeOfShipment { get; set; }
        public string GroupCharacteristics { get; set; }
        public Int32? InstallationCountry { get; set; }
        public string StreetNumber { get; set; }
        public Int32? Region { get; set; }
        public Int32? PostOfficeBoxDescription { get; set; }
        /// <summary>
        /// These U-suffixed properties are separate members from their plain counterparts; nothing
        /// in this class keeps the two in step, so each must be set on its own.
        /// </summary>
        public string UserField1U { get; set; }
        public string UserField2U { get; set; }
        public string UserField3U { get; set; }
        public string UserField4U { get; set; }
        public string UserField5U { get; set; }
        public string UserField6U { get; set; }
        public string UserField7U { get; set; }
        public string UserField8U { get; set; }
        public string UserField9U { get; set; }
        public string UserField10U { get; set; }
        public string CompanyTitleU { get; set; }
        public string TownU { get; set; }
        public string Street1U { get; set; }
        public string Street2U { get; set; }
        public string Name1U { get; set; }
        public string Name2U { get; set; }
        public string Name3U { get; set; }
        public string PostOfficeBoxTownU { get; set; }
        public string PostOfficeBoxTown { get; set; }
        /// <summary>
        /// Audit values are all optional; Creator and Modifier are Guids while CreatorName and
        /// ModifierName are separate strings that are not filled from them here.
        /// </summary>
        public DateTime? CreateDate { get; set; }
        public DateTime? ModifyDate { get; set; }
        public Guid? Creator { get; set; }
        public Guid? Modifier { get; set; }
        public Int32? IncoCountry { get; set; }
        public Int32? IncoTerms { get; set; }
        public Int32? IncoLocation { get; set; }
        public Int32? IncoToLocation { get; set; }
        public Int32? ShowIncoTerms { get; set; }
        /// <summary>
        /// Same Guid type as InternalCompanyID, but nullable, so a company without a parent carries
        /// null.
        /// </summary>
        public Guid? ParentCompanyID { get; set; }
        public string ExternalId { get; set; }
        public string CreatorName { get; set; }
        public string ModifierName { get; set; }
        /// <summary>
        /// Custom definition values.
        /// </summary>
        public List<CompanyCustomDefinitionValueItemWebDto> CustomDefinitionValues { get; set; }
    }
}
