/*
 * Request to import a proposal from file content held in a MemoryStream.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    using System.IO;
    using System.Runtime.Serialization;

    /// <summary>
    /// Because the class is marked DataContract, DataContractSerializer writes only members tagged
    /// DataMember, which here is Content.
    /// </summary>
    [DataContract]
    public class ImportProposalParameter : IParameterBase
    {
        /// <summary>
        /// Gets or sets the content of the file
        /// </summary>
        [DataMember]
        public MemoryStream Content { get; set; }

        public ImportProposalParameter() { }

        public ImportProposalParameter(MemoryStream content)
        {
            Content = content;
        }
    }
}
