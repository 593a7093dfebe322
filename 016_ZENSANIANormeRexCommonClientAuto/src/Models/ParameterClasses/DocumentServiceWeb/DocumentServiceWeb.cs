namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.DocumentServiceWeb
{
    /// <summary>
    /// Id and type together identify the document; an id is only meaningful for its own type.
    /// </summary>
    public class LoadDocumentParameter
    {
        public Enums.DocumentType DocumentType { get; set; }

        /// <summary>
        /// Id of the document (PROJECT ID, PROPOSAL ID or RECORD SET NUMBER for configuration items).
        /// </summary>
        public string DocumentId { get; set; }

        /// <summary>
        /// Left unset it is 0, which is Pdf.
        /// </summary>
        public Enums.DocumentFormat ExportType { get; set; }
    }

    public class LoadDocumentReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }

    public class AddOrUpdateDocumentParameter
    {
        public Enums.DocumentType DocumentType { get; set; }

        /// <summary>
        /// Id of the document (PROJECT ID, PROPOSAL ID or RECORD SET NUMBER for configuration items).
        /// </summary>
        public string DocumentId { get; set; }

        /// <summary>
        /// Carries the full document content as a string; its format is fixed by this contract.
        /// </summary>
        public string DocumentData { get; set; }
    }

    public class AddOrUpdateDocumentReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }

    /// <summary>
    /// DocumentFormat defaults to Pdf when left unset.
    /// </summary>
    public class GenerateDocumentParameter
    {
        public Enums.DocumentType DocumentType { get; set; }

        /// <summary>
        /// Id of the document (PROJECT ID, PROPOSAL ID or RECORD SET NUMBER for configuration items).
        /// </summary>
        public string DocumentId { get; set; }

        public Enums.DocumentFormat DocumentFormat { get; set; }
    }

    public class GenerateDocumentReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }
}
