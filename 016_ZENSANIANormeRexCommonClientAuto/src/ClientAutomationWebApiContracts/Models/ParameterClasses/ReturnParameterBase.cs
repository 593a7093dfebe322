using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models;

namespace ClientAutomationWebApiContracts.Models.ParameterClasses
{
	/// <summary>
	/// B02-46585_Client_Automation_Zugrif_Webservice_API
	/// Parameterbasisklasse für das Zurücksenden anderen Daten auf die Anfrage an den Webservice
	/// </summary>
	public class ReturnParameterBase
	{
		/// <summary>
		/// Ergebnisparameter
		/// </summary>
		public OperationResultWeb OperationResult { get; set; }

		/// <summary>
		/// Ergebnisparameter
		/// </summary>
		/// <param name="result"></param>
		public ReturnParameterBase(OperationResultWeb result)
		{
			// The result is stored as passed, with no null check, so a null result reaches the
			// caller as a null OperationResult.
			OperationResult = result;
		}
	}
}
