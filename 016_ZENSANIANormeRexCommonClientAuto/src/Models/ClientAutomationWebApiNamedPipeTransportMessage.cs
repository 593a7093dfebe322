using System;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// Transportklasse für den WevService
	/// </summary>
	[Serializable]
    public class ClientAutomationWebApiNamedPipeTransportMessage
    {
		/// <summary>
		/// Benutzername.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Anwendungssprache.
		/// </summary>
		public string Language { get; set; }

	}
}
