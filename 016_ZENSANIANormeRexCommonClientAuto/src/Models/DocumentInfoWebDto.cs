using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums;
using System;

namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// Dokumenteninfoklasse für den WevService
	/// </summary>
	public class DocumentInfoWebDto
	{
		/// <summary>
		/// Dateiname (mit Endung).
		/// </summary>
		public string DocumentFileName { get; set; }

		/// <summary>
		/// Binärdaten.
		/// </summary>
		public byte[] DocumentData { get; set; }

		/// <summary>
		/// Dokumententypkennung.
		/// </summary>
		public int TextElementTypeLfd { get; set; }

		/// <summary>
		/// Gets or sets the language.
		/// </summary>
		public string Language { get; set; }

		/// <summary>
		/// Id of the document.
		/// </summary>
		public Guid DocumentId { get; set; }

		/// <summary>
		/// Compressed flag of the document.
		/// </summary>
		public bool IsCommpressed { get; set; }

		/// <summary>
		/// Bezeichnung des Dokuments
		/// </summary>
		public string DocumentDescription { get; set; }

		/// <summary>
		/// Bemerkung zum Dokument
		/// </summary>
		public string DocumentRemark { get; set; }

		/// <summary>
		/// OwnerId.
		/// </summary>
		public Guid OwnerId { get; set; }

		/// <summary>
		/// DocumentType.
		/// </summary>
		public DocumentType DocumentType { get; set; }

		/// <summary>
		/// DocumentFormat.
		/// </summary>
		public DocumentFormat DocumentFormat { get; set; }

		/// <summary>
		/// FileExtension.
		/// </summary>
		public string FileExtension { get; set; }
	}
}
