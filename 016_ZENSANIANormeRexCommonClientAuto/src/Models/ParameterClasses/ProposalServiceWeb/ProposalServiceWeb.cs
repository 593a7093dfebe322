namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    public class LoadProposalParameter
    {
        public string ProposalId { get; set; }

        public Enums.DocumentFormat DocumentFormat { get; set; }
    }

    /// <summary>
    /// Like the other load results, this carries only OperationResult.
    /// </summary>
    public class LoadProposalReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }

    public class AddOrUpdateProposalParameter
    {
        // most likely in NormeRex XML format

        public string ProposalData { get; set; }
    }

    public class AddOrUpdateProposalReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }

    public class SelectProposalParameter
    {
    }

    /// <summary>
    /// ProposalId is filled by the user's choice in the application.
    /// </summary>
    public class SelectProposalReturnParameter : IReturnParameterBase
    {
        public string ProposalId { get; set; }

        public OperationResultWeb OperationResult { get; set; }
    }

    public class OpenCreateProposalDialogParameter
    {
        // most likely in NormeRex XML format

        public string ProposalData { get; set; }
    }

    /// <summary>
    /// When DialogWasCanceled is true, ProposalId carries no created proposal.
    /// </summary>
    public class OpenCreateProposalDialogReturnParameter : IReturnParameterBase
    {
        public bool DialogWasCanceled { get; set; }

        public string ProposalId { get; set; }

        public OperationResultWeb OperationResult { get; set; }
    }

    public class CreateProposalParameter
    {
        // most likely in NormeRex XML format

        public string ProposalData { get; set; }
    }

    public class CreateProposalReturnParameter : IReturnParameterBase
    {
        public string ProposalId { get; set; }

        public OperationResultWeb OperationResult { get; set; }
    }

    /// <summary>
    /// All flags default to false, so an import with nothing set changes neither inventory nor
    /// prices.
    /// </summary>
    public class ImportProposalParameter
    {
        /// <summary>
        /// Whether to subtract the proposal quantity taken over from inventory quantity.
        /// </summary>
        public bool SubtractInventory { get; set; }

        /// <summary>
        /// Whether to use the proposals unit prices.
        /// </summary>
        public bool UseProposalUnitPrice { get; set; }

        /// <summary>
        /// Whether to generate proposals from reservations
        /// </summary>
        public bool GenerateReservations { get; set; }

        /// <summary>
        /// False by default, so the import leaves the material database unchanged unless this is
        /// set.
        /// </summary>
        public bool UpdateMaterialDatabase { get; set; }

        /// <summary>
        /// Id of the project the proposal should be loaded into.
        /// </summary>
        public string ProjectIdToUse { get; set; }

        /// <summary>
        /// The proposal to import; ProjectIdToUse chooses the project it goes into.
        /// </summary>
        public string ProposalId { get; set; }
    }

    public class ImportProposalReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }

    /// <summary>
    /// Uses DocumentId where the other proposal parameters use ProposalId.
    /// </summary>
    public class ExportProposalParameter
    {
        public Enums.DocumentFormat ExportType { get; set; }

        /// <summary>
        /// Id of the proposal to export.
        /// </summary>
        public string DocumentId { get; set; }
    }

    /// <summary>
    /// Does not implement IReturnParameterBase, though it has the same OperationResult property.
    /// </summary>
    public class ExportProposalReturnParameter
    {
        public OperationResultWeb OperationResult { get; set; }
    }

    public class DeleteProposalParameter
    {
        /// <summary>
        /// Required to name the proposal to remove.
        /// </summary>
        public string ProposalId { get; set; }
    }

    public class DeleteProposalReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }
    }
}
