/*
 * Request to change the application's visibility, carrying one ApplicationVisibility enum value.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums;

    public class SetApplicationVisibilityParameter : IParameterBase
    {
        /// <summary>
        /// After the parameterless constructor, Visibility holds the enum's default (zero) value
        /// until it is set.
        /// </summary>
        public ApplicationVisibility Visibility
        {
            get;
            set;
        }

        public SetApplicationVisibilityParameter() { }

        public SetApplicationVisibilityParameter(ApplicationVisibility visibility)
        {
            Visibility = visibility;
        }
    }
}
