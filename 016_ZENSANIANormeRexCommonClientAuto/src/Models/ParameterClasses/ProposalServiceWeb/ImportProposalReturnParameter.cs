/*
 * Reply to a proposal import, pairing the OperationResultWeb with the imported proposal as a
 * string.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    using System.Runtime.Serialization;

    using Enums;

    /// <summary>
    /// Under DataContract, only the two DataMember properties are serialized, and the constructors
    /// play no part in that.
    /// </summary>
    [DataContract]
    public class ImportProposalReturnParameter : IReturnParameterBase
    {
        [DataMember]
        public OperationResultWeb OperationResult { get; set; }

        [DataMember]
        public string Proposal { get; set; }

        public ImportProposalReturnParameter() {}

        public ImportProposalReturnParameter(OperationResultWeb result, string proposal = null)
        {
            OperationResult = result;
            Proposal = proposal;
        }
    }
}
