namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProjectServiceWeb
{
    using System;
    
    /// <summary>
    /// The parameter 
    /// </summary>
    public class SelectProjectParameter : IParameterBase
    {
        /// <summary>
        /// Gets or sets the ID of the project
        /// </summary>
        public Guid ProjectId { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization. It leaves ProjectId as Guid.Empty.
        /// </summary>
        public SelectProjectParameter(){}

        public SelectProjectParameter(Guid projectId)
        {
            this.ProjectId = projectId;
        }
    }
}
