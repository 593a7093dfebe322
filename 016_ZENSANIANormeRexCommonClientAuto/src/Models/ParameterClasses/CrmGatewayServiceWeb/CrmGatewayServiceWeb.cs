namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.CrmGatewayServiceWeb
{
    /// <summary>
    /// This is an input but implements IReturnParameterBase and carries an OperationResult, unlike
    /// ExportCrmDataParameters.
    /// </summary>
    public class ImportCrmDataParameters : IReturnParameterBase
    {
        public Enums.CrmSystem CrmSystemToImportFrom { get; set; }

        /// <summary>
        /// Determines how DocumentId is interpreted.
        /// </summary>
        public Enums.DocumentType DocumentType { get; set; }

        /// <summary>
        /// Id of the document (PROJECT ID, PROPOSAL ID or RECORD SET NUMBER for configuration items).
        /// </summary>
        public string DocumentId { get; set; }

        public OperationResultWeb OperationResult { get; set; }
    }

    public class ImportCrmDataResultParameters : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }

    /// <summary>
    /// Mirrors the import parameters with the target system in place of the source.
    /// </summary>
    public class ExportCrmDataParameters
    {
        public Enums.CrmSystem CrmSystemToExportTo { get; set; }

        public Enums.DocumentType DocumentType { get; set; }

        /// <summary>
        /// Id of the document (PROJECT ID, PROPOSAL ID or RECORD SET NUMBER for configuration items).
        /// </summary>
        public string DocumentId { get; set; }
    }

    public class ExportCrmDataResultParameters : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }
}
