/*
 * Reply to a version query: the OperationResultWeb plus VersionInformations, which holds
 * AssemblyModuleVersion entries for the web API host and the shell.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    public class GetVersionInformationReturnParameter : IReturnParameterBase
    {
        public OperationResultWeb OperationResult
        {
            get;
            set;
        }

        public VersionInformations Infos
        {
            get;
            set;
        }

        public GetVersionInformationReturnParameter() { }

        /// <summary>
        /// Infos defaults to null when only the result is passed.
        /// </summary>
        public GetVersionInformationReturnParameter(OperationResultWeb result, VersionInformations infos = null)
        {
            OperationResult = result;
            Infos = infos;
        }
    }
}
