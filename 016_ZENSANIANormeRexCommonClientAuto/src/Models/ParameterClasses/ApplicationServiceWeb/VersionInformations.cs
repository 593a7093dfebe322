/*
 * Groups two AssemblyModuleVersion entries, one for the web API host and one for the shell. Both
 * are null until assigned.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    public class VersionInformations
    {
        public AssemblyModuleVersion ClientAutomationWebApiHost
        {
            get;
            set;
        }

        public AssemblyModuleVersion Shell
        {
            get;
            set;
        }

        public VersionInformations() { }
    }
}
