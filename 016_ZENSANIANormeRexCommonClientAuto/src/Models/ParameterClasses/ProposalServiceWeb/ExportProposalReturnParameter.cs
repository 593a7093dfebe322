/*
 * Reply to a proposal export, pairing the OperationResultWeb with the exported content as a
 * MemoryStream.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ProposalServiceWeb
{
    using System.IO;

    public class ExportProposalReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult { get; set; }

        public MemoryStream Content { get; set; }

        public ExportProposalReturnParameter() {}

        /// <summary>
        /// Content defaults to null when only the result is passed.
        /// </summary>
        public ExportProposalReturnParameter(OperationResultWeb result, MemoryStream content = null)
        {
            OperationResult = result;
            Content = content;
        }
    }
}
