using System;

namespace ClientAutomationWebApiContracts.Models.ParameterClasses
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// Parameterbasisklasse für das Senden von einer und Empfangen von anderen Daten an den Webservice
	/// </summary>
	public class ParameterBase
	{
		/// <summary>
		/// Token für die Authentifizierung des Benutzers.
		/// </summary>
		public string Token { get; set; }
		/// <summary>
		/// User ID für die Identifikation des Benutzers.
		/// </summary>
		public Guid? LbUserId { get; set; }
	}
}
