/*
 * Declares project calls to load, add or update, select, create (directly or through a dialog) and
 * delete projects, addressed by ProjectId.
 */
using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProjectServiceWeb;


namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Interfaces
{
    public interface IProjectServiceWeb : IHostableService
    {
        LoadProjectReturnParameter Load(LoadProjectParameter loadProjectParameter);

        AddOrUpdateProjectReturnParameter AddOrUpdate(AddOrUpdateProjectParameter addOrUpdateProjectParameter);

        /// <summary>
        /// Select takes an empty parameter and returns the chosen ProjectId in its result.
        /// </summary>
        SelectProjectReturnParameter Select(SelectProjectParameter selectProjectParameter);

        /// <summary>
        /// The parameter's CreateAfterDialogClosing flag decides whether a project is created once
        /// the dialog closes.
        /// </summary>
        OpenCreateProjectDialogReturnParameter OpenCreateDialog(OpenCreateProjectDialogParameter openCreateProjectDialogParameter);

        CreateProjectReturnParameter Create(CreateProjectParameter createProjectParameter);

        DeleteProjectReturnParameter Delete(DeleteProjectParameter deleteProjectParameter);
    }
}
