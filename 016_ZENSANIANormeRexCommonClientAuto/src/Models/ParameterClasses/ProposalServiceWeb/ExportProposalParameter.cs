/*
 * Request to export one proposal, identified by ProposalId. The parameterless constructor leaves
 * ProposalId as Guid.Empty.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    using System;

    public class ExportProposalParameter : IParameterBase
    {
        public Guid ProposalId { get; set; }

        public ExportProposalParameter() { }

        public ExportProposalParameter(Guid proposalId)
        {
            ProposalId = proposalId;
        }
    }
}
