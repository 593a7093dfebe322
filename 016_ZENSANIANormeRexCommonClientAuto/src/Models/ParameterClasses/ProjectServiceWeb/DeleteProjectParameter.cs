namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProjectServiceWeb
{
    using System;

    /// <summary>
    /// Request to delete a project by its ID.
    /// </summary>
    public class DeleteProjectParameter : IParameterBase
    {
        /// <summary>
        /// Gets or sets the ID of the project
        /// </summary>
        public Guid ProjectId { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization. It leaves ProjectId as Guid.Empty.
        /// </summary>
        public DeleteProjectParameter() { }

        public DeleteProjectParameter(Guid projectId)
        {
            this.ProjectId = projectId;
        }
    }
}
