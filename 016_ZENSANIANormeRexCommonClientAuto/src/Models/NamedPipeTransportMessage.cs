using System;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// WebService-Transportklasse
	/// </summary>
	[Serializable]
	public class NamedPipeTransportMessage
	{
		/// <inheritdoc />
		public override string ToString()
		{
			// The text is meant for logging; null UserName, Database or SqlServer values are
			// printed as empty text and do not throw.
			return $"ProcessId: {ProcessId}, User: {UserName} on {Database}@{SqlServer}";
		}

		/// <summary>
		/// ID des Prozesses (z.B. NormeRex.exe).
		/// </summary>
		public int ProcessId { get; set; }

		/// <summary>
		/// Angabe wuer unsere URI des Host-Dienstes.
		/// </summary>
		public string ClientAutomationServiceHostUri { get; set; }

		/// <summary>
		/// Benutzername.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Anwendungssprache.
		/// </summary>
		public string Language { get; set; }

		/// <summary>
		/// Datenbank-Server.
		/// </summary>
		public string SqlServer { get; set; }

		/// <summary>
		/// Datenbank.
		/// </summary>
		public string Database { get; set; }
	}
}
