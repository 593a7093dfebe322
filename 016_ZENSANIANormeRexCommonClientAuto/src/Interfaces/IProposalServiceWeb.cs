/*
 * Declares proposal calls shaped like the project service, plus Import and Export. Proposals are
 * addressed by ProposalId, except in Export, which uses DocumentId.
 */
using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb;


namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Interfaces
{
    public interface IProposalServiceWeb : IHostableService
    {
        LoadProposalReturnParameter Load(LoadProposalParameter loadProposalParameter);

        AddOrUpdateProposalReturnParameter AddOrUpdate(AddOrUpdateProposalParameter addOrUpdateProposalParameter);

        SelectProposalReturnParameter Select(SelectProposalParameter selectProposalParameter);

        /// <summary>
        /// The result reports DialogWasCanceled alongside ProposalId, so a caller can tell a
        /// cancelled dialog from a created proposal.
        /// </summary>
        OpenCreateProposalDialogReturnParameter OpenCreateDialog(OpenCreateProposalDialogParameter openCreateProposalDialogParameter);

        CreateProposalReturnParameter Create(CreateProposalParameter createProposalParameter);

        /// <summary>
        /// Import loads a proposal into the project named by ProjectIdToUse, with flags for
        /// inventory subtraction, unit prices, reservations and a material database update.
        /// </summary>
        ImportProposalReturnParameter Import(ImportProposalParameter importProposalParameter);

        ExportProposalReturnParameter Export(ExportProposalParameter exportProposalParameter);

        DeleteProposalReturnParameter Delete(DeleteProposalParameter deleteProposalParameter);
    }
}
