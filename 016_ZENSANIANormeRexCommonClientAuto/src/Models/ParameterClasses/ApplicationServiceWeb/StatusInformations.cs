/*
 * Status snapshot holding a single IsRunning flag, which is false until set.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    public class StatusInformations
    {
        public bool IsRunning
        {
            get;
            set;
        }

        public StatusInformations() { }
    }
}
