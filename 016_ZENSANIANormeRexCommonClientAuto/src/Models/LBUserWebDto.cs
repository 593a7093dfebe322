/*
 * Carries one user account record for the web service as plain auto-properties with no logic.
 * Nullable value types and arrays stay null until set, and Person nests a PersonItemWebDto.
 */
using System;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// LBUser für den WevService
	/// </summary>
	public class LBUserWebDto
    {
		/// <summary>
		/// ID des Benutzers.
		/// </summary>
		public Guid UserID { get; set; }
		/// <summary>
		/// Nullable int flags rather than bools; null differs from 0.
		/// </summary>
		public int? IsPassive { get; set; }
		public Guid? InternalPersonID { get; set; }
		public string LoginName { get; set; }
		public int? IsAutoLoginAllowed { get; set; }
		public DateTime? PasswordExpiryDate { get; set; }
		public string Language { get; set; }
		public string Checksum { get; set; }
		public Guid? MasterStructureID { get; set; }
		public Guid? InternalProposalID { get; set; }
		public Guid? SystemViewHeaderID { get; set; }
		public int? IsTranslator { get; set; }
		public Guid? SelectedProfileID { get; set; }
		public int? IsDefaultUser { get; set; }
		public int? Department { get; set; }
		/// <summary>
		/// Raw byte arrays are passed through as set; nothing here copies or checks them.
		/// </summary>
		public byte[] UserData { get; set; }
		/// <summary>
		/// C# is case-sensitive, so USERID (string) and UserID (Guid) are two distinct properties.
		/// </summary>
		public string USERID { get; set; }
		public DateTime? CreateDate { get; set; }
		public DateTime? ModifyDate { get; set; }
		public Guid? Creator { get; set; }
		public Guid? Modifier { get; set; }
		public byte[] Password { get; set; }
		public string WindowsLogin { get; set; }
		public DateTime? LastLogin { get; set; }
		public string AccountDomainSID { get; set; }
		public Guid? SystemViewWebHeaderID { get; set; }
		public string MailAccount { get; set; }
		public string Traveling { get; set; }
		public int? IsViewOnly { get; set; }
		public string LoginChecksum { get; set; }
		public string ExternalCredentials { get; set; }
		public string CreatorName { get; set; }
		public string ModifierName { get; set; }
		/// <summary>
		/// Null unless assigned; InternalPersonID here is the nullable counterpart of
		/// Person.InternalPersonID.
		/// </summary>
		public PersonItemWebDto Person { get; set; }
	}
}
