namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.CrmGatewayServiceWeb
{
    using ZENSANIA.DataTransfer.DTO.Releaser;
    using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums;

    /// <summary>
    /// The import parameter for CRM Gateway services
    /// </summary>
    public class ImportCrmDataParameters : IParameterBase
    {
        /// <summary>
        /// Gets the ID of the CRM were the data should be imported from
        /// </summary>
        public CrmSystem CrmSystem { get; set; }

        /// <summary>
        /// Gets or sets the version of the CRM Gateway software
        /// </summary>
        public ModuleVersion CrmGatewayVersion { get; set; }

        /// <summary>
        /// Gets or sets the ID of the object in the CRM system where the import should start
        /// </summary>
        public string StartId { get; set; }

        /// <summary>
        /// Gets or sets the object class name in the CRM system where the import should start
        /// </summary>
        public string StartObjectClassName { get; set; }

        /// <summary>
        /// default constructor
        /// </summary>
        public ImportCrmDataParameters() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportCrmDataParameters"/> class.
        /// </summary>
        /// <param name="crmSystem">The ID of the CRM were the data should be imported from</param>
        /// <param name="crmGatewayVersion">The version of the CRM Gateway software</param>
        public ImportCrmDataParameters(CrmSystem crmSystem, ModuleVersion crmGatewayVersion)
        {
            // StartId and StartObjectClassName stay null here. Set them afterwards so the import
            // starts at a specific CRM object.
            this.CrmSystem = crmSystem;
            this.CrmGatewayVersion = crmGatewayVersion;
        }
    }
}
