/*
 * Request to close the application, carrying an exit code and a Force flag.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    public class CloseApplicationParameter : IParameterBase
    {
        public int ExitCode
        {
            get;
            set;
        }

        public bool Force
        {
            get;
            set;
        }

        public CloseApplicationParameter() { }

        /// <summary>
        /// Force defaults to false, so new CloseApplicationParameter(1) asks for exit code 1
        /// without forcing.
        /// </summary>
        public CloseApplicationParameter(int exitCode, bool force = false)
        {
            this.ExitCode = exitCode;
            this.Force = force;
        }
    }
}
