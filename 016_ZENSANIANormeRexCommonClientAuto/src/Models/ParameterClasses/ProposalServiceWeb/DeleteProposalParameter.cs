namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    using System;

    /// <summary>
    /// Request to delete a proposal by its ID.
    /// </summary>
    public class DeleteProposalParameter : IParameterBase
    {
        /// <summary>
        /// Gets or sets the ID of the proposal
        /// </summary>
        public Guid ProposalId { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization. It leaves ProposalId as Guid.Empty.
        /// </summary>
        public DeleteProposalParameter() { }

        public DeleteProposalParameter(Guid proposalId)
        {
            this.ProposalId = proposalId;
        }
    }
}
