/*
 * Request to show a message box. It carries the title, the message text, and the
 * ShowMessageBoxButton and ShowMessageBoxImage enum choices.
 */
namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    using ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.Enums;

    public class ShowMessageBoxParameter : IParameterBase
    {
        public string Title
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Buttons and Image hold their enums' zero values when the parameterless constructor is
        /// used and they are not assigned.
        /// </summary>
        public ShowMessageBoxButton Buttons
        {
            get;
            set;
        }

        public ShowMessageBoxImage Image
        {
            get;
            set;
        }

        public ShowMessageBoxParameter() { }

        /// <summary>
        /// This constructor has no optional arguments, so all four values must be given.
        /// </summary>
        public ShowMessageBoxParameter(string title, string message, ShowMessageBoxButton buttons, ShowMessageBoxImage image)
        {
            Title = title;
            Message = message;
            Buttons = buttons;
            Image = image;
        }
    }
}
