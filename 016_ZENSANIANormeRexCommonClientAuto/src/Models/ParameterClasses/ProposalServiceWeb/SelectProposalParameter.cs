namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    using System;

    /// <summary>
    /// The parameter 
    /// </summary>
    public class SelectProposalParameter : IParameterBase
    {
        /// <summary>
        /// Gets or sets the ID of the proposal
        /// </summary>
        public Guid ProposalId { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization. It leaves ProposalId as Guid.Empty.
        /// </summary>
        public SelectProposalParameter(){}

        public SelectProposalParameter(Guid proposalId)
        {
            this.ProposalId = proposalId;
        }
    }
}
