namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProjectServiceWeb
{
    public class LoadProjectParameter
    {
        /// <summary>
        /// A string so it is passed unchanged between client and application.
        /// </summary>
        public string ProjectId { get; set; }

        public Enums.DocumentFormat DocumentFormat { get; set; }
    }

    public class LoadProjectReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }

    public class AddOrUpdateProjectParameter
    {
        // most likely in NormeRex XML format

        public string ProjectData { get; set; }
    }

    public class AddOrUpdateProjectReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }

    /// <summary>
    /// Empty because the user makes the choice; the result carries the chosen ProjectId.
    /// </summary>
    public class SelectProjectParameter
    {
    }

    public class SelectProjectReturnParameter : IReturnParameterBase
    {
        /// <summary>
        /// Set only after the user has made a selection.
        /// </summary>
        public string ProjectId { get; set; }

        public OperationResultWeb OperationResult { get; set; }
    }

    public class OpenCreateProjectDialogParameter
    {
        // most likely in NormeRex XML format

        public string ProjectData { get; set; }

        /// <summary>
        /// Create a new project after the dialog closes.
        /// </summary>
        public bool CreateAfterDialogClosing { get; set; }
    }

    public class OpenCreateProjectDialogReturnParameter : IReturnParameterBase
    {
        /// <summary>
        /// Set when a project was created, which requires CreateAfterDialogClosing.
        /// </summary>
        public string ProjectId { get; set; }

        public OperationResultWeb OperationResult { get; set; }
    }

    public class CreateProjectParameter
    {
        // most likely in NormeRex XML format

        public string ProjectData { get; set; }
    }

    /// <summary>
    /// Returns both the new id and the stored project data.
    /// </summary>
    public class CreateProjectReturnParameter : IReturnParameterBase
    {
        public string ProjectId { get; set; }

        /// <summary>
        /// The real base64 encoded project file stream where all Unique Ids are discarded.
        /// </summary>
        public string ProjectData { get; set; }

        public OperationResultWeb OperationResult { get; set; }
    }

    public class DeleteProjectParameter
    {
        /// <summary>
        /// Required; without it there is nothing to delete.
        /// </summary>
        public string ProjectId { get; set; }
    }

    public class DeleteProjectReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }
}
