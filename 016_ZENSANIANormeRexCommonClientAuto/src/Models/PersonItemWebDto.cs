/*
 * Carries one person record for the web service as plain auto-properties with no logic. Nullable
 * types stay null when unset, so absence is distinguishable from zero or empty. InternalCompanyID
 * links a person to a company by the same Guid type as CompanyItemWebDto.InternalCompanyID, and
 * LBUserWebDto embeds this type as Person.
 */
using System;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// Personklasse für den WevService
	/// </summary>
	public class PersonItemWebDto
    {
        /// <summary>
        /// Non-nullable, so an unset instance holds Guid.Empty.
        /// </summary>
        public Guid InternalPersonID { get; set; }
        /// <summary>
        /// Nullable, so a person may have no company.
        /// </summary>
        public Guid? InternalCompanyID { get; set; }
        public string PersonID { get; set; }
        /// <summary>
        /// Stored as a nullable int rather than bool; null is a third state.
        /// </summary>
        public int? IsActive { get; set; }
        public int? Type { get; set; }
        public int? Gender { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string FirstName { get; set; }
        public string Title { get; set; }
        public string Department { get; set; }
        /// <summary>
        /// Position is a nullable int and PositionString a separate string; neither is derived from
        /// the other here.
        /// </summary>
        public int? Position { get; set; }
        public string PositionString { get; set; }
        public string Telephone { get; set; }
        public string MobileNumber { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string HomeTelephone { get; set; }
        public string Note { get; set; }
        public string Assistant { get; set; }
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
        public int? BusinessField { get; set; }
        /// <summary>
        /// U-suffixed fields are independent of their plain counterparts and are not synchronised
        /// here.
        /// </summary>
        public string EmailU { get; set; }
        public string HomeTelephoneU { get; set; }
        public string FaxU { get; set; }
        public string MobileNumberU { get; set; }
        public string TelephoneU { get; set; }
        /// <summary>
        /// Unlike the other U-suffixed fields, PositionU is a nullable int, matching Position.
        /// </summary>
        public int? PositionU { get; set; }
        public string PositionStringU { get; set; }
        public string DepartmentU { get; set; }
        public string TitleU { get; set; }
        public string FirstNameU { get; set; }
        public string NameU { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? ModifyDate { get; set; }
        public Guid? Creator { get; set; }
        public Guid? Modifier { get; set; }
        /// <summary>
        /// ExternalId is a free string with no format checked here.
        /// </summary>
        public string ExternalId { get; set; }
        public string CreatorName { get; set; }
        public string ModifierName { get; set; }
    }
}
