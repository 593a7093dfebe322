/*
 * Declares the application-level web automation calls: version and environment queries, closing,
 * changing visibility, bringing to front and showing a message box. Every result type here carries
 * an OperationResult.
 */
using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb;


namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Interfaces
{
    public interface IApplicationServiceWeb : IHostableService
    {
        GetVersionInformationReturnParameter GetVersionInformation();

        CloseApplicationReturnParameter Close(CloseApplicationParameter closeApplicationParameter);

        SetApplicationVisibilityReturnParameter SetVisibility(
            SetApplicationVisibilityParameter setApplicationVisibilityParameter);

        BringToFrontReturnParameter BringToFront(BringToFrontParameter bringToFrontParameter);

        GetEnvironmentInformationReturnParameter GetEnvironmentInformation();

        /// <summary>
        /// The parameter's Button, Image and DefaultResult are nullable, so a caller may leave them
        /// unset.
        /// </summary>
        ShowMessageBoxReturnParameter ShowMessageBox(ShowMessageBoxParameter showMessageBoxParameter);
    }
}
