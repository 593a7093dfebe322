namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.DocumentServiceWeb
{
    using System;

    using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums;

    /// <summary>
    /// The parameter 
    /// </summary>
    public class LoadDocumentParameter : IParameterBase
    {
        /// <summary>
        /// Gets or sets the ID of the Document
        /// </summary>
        public Guid DocumentId { get; set; }

        /// <summary>
        /// Gets or sets the document type.
        /// </summary>
        public DocumentType DocumentType { get; set; }

        /// <summary>
        /// Gets or sets the desired document format.
        /// </summary>
        public DocumentFormat DesiredDocumentFormat { get; set; }

        /// <summary>
        /// Asks for the document content to be compressed. It is true by default only through the
        /// full constructor; the parameterless one leaves it false.
        /// </summary>
        public bool UseCompression { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization. The ID is Guid.Empty, the enums hold
        /// their zero values and compression is off.
        /// </summary>
        public LoadDocumentParameter(){}

        public LoadDocumentParameter(
            DocumentType documentType,
            DocumentFormat desiredDocumentFormat,
            Guid documentId,
            bool useCompression = true)
        {
            this.DocumentType = documentType;
            this.DesiredDocumentFormat = desiredDocumentFormat;
            this.DocumentId = documentId;
            this.UseCompression = useCompression;
        }
    }
}
