/*
 * Empty request marker for opening the create-proposal dialog. It carries no data.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    public class OpenCreateProposalDialogParameter : IParameterBase
    {
        public OpenCreateProposalDialogParameter(){}
    }
}
