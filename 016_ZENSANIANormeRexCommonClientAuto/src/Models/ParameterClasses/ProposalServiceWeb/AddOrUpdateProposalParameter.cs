/*
 * Carries one ProposalWebDto as the payload of a proposal add-or-update request. Proposal is null
 * after the parameterless constructor.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    public class AddOrUpdateProposalParameter : IParameterBase
    {
        public ProposalWebDto Proposal
        {
            get;
            set;
        }

        public AddOrUpdateProposalParameter(){}

        public AddOrUpdateProposalParameter(ProposalWebDto proposal)
        {
            Proposal = proposal;
        }
    }
}
