using ZENSANIA.NormeRex.Common.CommonTypes.Constants;
using ZENSANIA.NormeRex.Common.CommonTypes.ConfiguratorClasses;
using ZENSANIA.NormeRex.Common.CommonTypes.DocumentGeneratorClasses;
using ZENSANIA.NormeRex.Common.CommonTypes.EventTypes;
using ZENSANIA.NormeRex.Common.CommonTypes.Helpers;
using ZENSANIA.NormeRex.Common.CommonTypes.Interfaces;
using ZENSANIA.NormeRex.Common.CommonTypes.Models;
using ZENSANIA.NormeRex.Common.CommonTypes.Parameterclasses;
using ZENSANIA.NormeRex.Common.CommonTypes.ScriptBaseClasses;
using ZENSANIA.NormeRex.Common.CommonTypes.ServersideDialogInvokeHelper;
using ZENSANIA.NormeRex.Server.DataAccess.Core.Proposals;
using ZENSANIA.NormeRex.Common.CommonTypes.Dialogs.CrmGateway;
using ZENSANIA.NormeRex.Common.CommonTypes.Dialogs.ImportExport;
using ZENSANIA.NormeRex.Server.DataAccess.Core.System.CustomTables;
using ZENSANIA.NormeRex.Common.CommonTypes.Documents;
using ZENSANIA.DataTransfer.Interface;
using ZENSANIA.DataTransfer.DTO.Common;

namespace NormeRex.G3.Trolley.Hosting;

/// <summary>
/// NormeRexHostBootstrap.BuildContainer registers this class only as IClientCommunicationService;
/// it is not registered there as the validator interface it also implements.
/// </summary>
internal sealed class NullClientCommunicationService : IClientCommunicationService, IResultValidatorService
{
    /// <summary>
    /// Status, splash and status-bar text is dropped and not stored anywhere, so it cannot be read
    /// back.
    /// </summary>
    public void ChangeStatus(string statusText) { }

    public void ChangeSplashScreenText(string termId, params object[] substitutions) { }

    public void ChangeStatusBarText(string termId, params object[] substitutions) { }

    public void ClearStatusBarText() { }

    /// <summary>
    /// Every busy indicator member, down to HideBusiIndicator, ignores its arguments.
    /// </summary>
    public void SetBusyIndicator(BusyIndicatorState state, bool translate = false) { }

    /// <summary>
    /// Pumps no message loop; a caller that uses it to keep a UI responsive gets an immediate
    /// return.
    /// </summary>
    public void DoEvents() { }

    public void SetBusyIndicator(BusyIndicatorState state, TermIdParameterInfo termIdParameterInfo) { }

    public void UpdateBusyIndicator(string text, int? percentage = null) { }

    public void UpdateBusyIndicator(TermIdParameterInfo termIdParameterInfo) { }

    public void HideBusiIndicator(bool hide) { }

    /// <summary>
    /// Returns defaultResult without showing anything, so code that asks the user continues down
    /// whichever branch the caller marked as default. Example: a call with defaultResult set to
    /// Cancel returns Cancel.
    /// </summary>
    public MessageBoxResult ShowMessageBox(
        string messageBoxText,
        string? caption = null,
        MessageBoxButton button = MessageBoxButton.OK,
        MessageBoxImage icon = MessageBoxImage.None,
        MessageBoxResult defaultResult = MessageBoxResult.OK,
        bool translateString = false)
    {
        return defaultResult;
    }

    /// <summary>
    /// Exceptions passed here are discarded, so an error reported only through this dialog leaves
    /// no trace in this host.
    /// </summary>
    public void ShowExceptionDialog(Exception exception, bool quitButtonClosesApplication = false, bool saveErrorReport = false, string? customTitle = null, string? customDescription = null) { }

    /// <summary>
    /// Opening a file on the client does nothing; the file is neither written nor started.
    /// </summary>
    public void ExecuteFileOnClient(ClientFile clientFile, bool modal = false) { }

    public void ExecuteFileOnClient(string fileNameOnClient, bool modal = false) { }

    /// <summary>
    /// Reports failure with an empty file name, so callers see the save as not done.
    /// </summary>
    public bool SaveFileAsOnClient(ClientFile clientFile, ClientFileHandlerSaveDialogParameters options, out string selectedFileName)
    {
        selectedFileName = string.Empty;
        return false;
    }

    public bool SaveFileOnClient(ClientFile clientFile)
    {
        return false;
    }

    /// <summary>
    /// Returns a new default-constructed ClientFile rather than null, so callers that read it
    /// without a null check keep running.
    /// </summary>
    public ClientFile LoadFileOnClient(string fileNameOnClient)
    {
        return new ClientFile();
    }

    public ClientFile LoadFileOnClientUsingDialog(string fileName, ClientFileHandlerOpenDialogParameters options)
    {
        return new ClientFile();
    }

    /// <summary>
    /// Progress and refresh notifications from document generation, the configurator, script
    /// editors, custom tables and proposal or project lists are all dropped.
    /// </summary>
    public void UpdateDocumentGeneratorStatus(TextMessage statusText) { }

    public void UpdateConfiguratorStatus(ConfiguratorStatusMessage statusText) { }

    public void UpdateSysCodes(string dataGroup, string language) { }

    public void WriteLineToScriptingEditorOutput(string text) { }

    public void WriteLineToFuzzyScriptEditorOutput(string text) { }

    public void UpdateConfiguratorAttributesOnClient(bool mustReloadGlobalAttributes = false) { }

    public void UpdateConfigurationTreeOnClient() { }

    public void UpdateSelectedProposalInProposalList() { }

    public void UpdateSelectedProjectInProjectList() { }

    public void AddProjectToProjectList(Guid internalProjectId) { }

    public void UpdateCalculationGrid() { }

    public void SmartUpdateCalculationGrid() { }

    public void OpenSpecialRequirementsDialogOnClient(List<SpecialRequirement> specialRequirements) { }

    /// <summary>
    /// Server events are not forwarded anywhere; any subscriber on a client never hears them.
    /// </summary>
    public void PublishServerEvent(string eventName, object payload) { }

    public void ShowProgramEventCompilingError(ProgramEventTypes programEventType, ScriptExecuteResult scriptExecuteResult) { }

    /// <summary>
    /// Returns a default-constructed result, so what the importer does next depends on that type's
    /// defaults.
    /// </summary>
    public ImportProposalDuplicateDialogResult ShowDuplicateProposalDialog(ImportProposalDuplicateDialogData data)
    {
        return new ImportProposalDuplicateDialogResult();
    }

    /// <summary>
    /// No credentials can be asked for; the caller gets an empty return-args object.
    /// </summary>
    public AskUserForExternalCredentialsReturnArgs AskUserForExternalCredentials(AskUserForExternalCredentialsArgs inputParameters)
    {
        return new AskUserForExternalCredentialsReturnArgs();
    }

    public void UpdateTravelModeIndicator(List<TravelModeProgressDetailItemInfo> progressDetailItemInfos) { }

    public void UpdateDatabaseAndServerInStatusBar() { }

    /// <summary>
    /// The out argument must be assigned, so a new output object is returned in place of any user
    /// choice.
    /// </summary>
    public void OpenConfiguratorAttributeSelectorDialogOnClient(OpenConfiguratorAttributeSelectorDialogInputArgs inpArgs, out OpenConfiguratorAttributeSelectorDialogOutputArgs outArgs)
    {
        outArgs = new OpenConfiguratorAttributeSelectorDialogOutputArgs();
    }

    public void SetProposalViewOnlyOnClient() { }

    /// <summary>
    /// The only query here that returns null, so callers must handle a missing response.
    /// </summary>
    public IUserDialogResponse? ShowDialog(UserDialogRequestForm form)
    {
        return null;
    }

    public void MakeProposalVisible(Proposal proposal) { }

    public void UpdateCustomTablesSqlQueryInfoMessage(CustomTablesSqlQueryInfoMessage infoMessage) { }

    public void UpdateDocumentCreatorStatus(GenerationLog log) { }

    public void UpdateProjectList(UpdateProjectListParameters parameters) { }

    public void UpdateProposalList(UpdateProposalListParameters parameters) { }

    public void NotifyExternalDebugModeEnabled(string assemblyFileName) { }

    /// <summary>
    /// Each ShowError overload ignores the message and noPrecondition arguments and returns
    /// op.Successful, so callers still branch on the real outcome. The async forms wrap the same
    /// value in a completed task.
    /// </summary>
    public bool ShowError(OperationResult op) => op.Successful;
    public Task<bool> ShowErrorAsync(OperationResult result) => Task.FromResult(result.Successful);
    public bool ShowError(OperationResult op, string errorMsg) => op.Successful;
    public Task<bool> ShowErrorAsync(OperationResult result, string errorMsg) => Task.FromResult(result.Successful);
    public bool ShowError(OperationResult op, string errorMsg, bool noPrecondition) => op.Successful;
    public Task<bool> ShowErrorAsync(OperationResult result, string errorMsg, bool noPrecondition) => Task.FromResult(result.Successful);
    public bool ShowError(OperationResult op, bool noPrecondition) => op.Successful;
    public Task<bool> ShowErrorAsync(OperationResult result, bool noPrecondition) => Task.FromResult(result.Successful);
    /// <summary>
    /// ShowAll also drops the success and error messages; only the Successful flag decides the
    /// result.
    /// </summary>
    public bool ShowAll(OperationResult op) => op.Successful;
    public Task<bool> ShowAllAsync(OperationResult op) => Task.FromResult(op.Successful);
    public bool ShowAll(OperationResult op, bool noPrecondition) => op.Successful;
    public Task<bool> ShowAllAsync(OperationResult op, bool noPrecondition) => Task.FromResult(op.Successful);
    public bool ShowAll(OperationResult op, string successMsg) => op.Successful;
    public Task<bool> ShowAllAsync(OperationResult op, string successMsg) => Task.FromResult(op.Successful);
    public bool ShowAll(OperationResult op, string successMsg, string errorMsg) => op.Successful;
    public Task<bool> ShowAllAsync(OperationResult op, string successMsg, string errorMsg) => Task.FromResult(op.Successful);
    public bool ShowAll(OperationResult op, string successMsg, string errorMsg, bool noPrecondition) => op.Successful;
    public Task<bool> ShowAllAsync(OperationResult op, string successMsg, string errorMsg, bool noPrecondition) => Task.FromResult(op.Successful);
}
