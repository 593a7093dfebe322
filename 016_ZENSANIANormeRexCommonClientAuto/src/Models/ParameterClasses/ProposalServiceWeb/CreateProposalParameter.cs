/*
 * Empty request marker for proposal creation. It carries no input data.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    public class CreateProposalParameter : IParameterBase
    {
        public CreateProposalParameter(){}
    }
}
