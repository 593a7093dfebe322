namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.DocumentServiceWeb
{
    using System;

    /// <summary>
    /// The parameter 
    /// </summary>
    public class GenerateDocumentParameter : IParameterBase
    {
        /// <summary>
        /// Gets or sets the ID of the template
        /// </summary>
        public Guid TemplateId { get; set; }

        /// <summary>
        /// Language in which the document is generated from the template, passed as free text.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization. It leaves TemplateId as Guid.Empty and
        /// Language as null.
        /// </summary>
        public GenerateDocumentParameter(){}

        public GenerateDocumentParameter(Guid templateId, string language)
        {
            this.TemplateId = templateId;
            this.Language = language;
        }
    }
}
