/*
 * Holds the settings for a result dialog: an optional owner window plus titles and texts for
 * success and error outcomes, each with a default.
 */
using System.Windows;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs
{
    public class ResultInfoDialogArgs
    {
        public Window? MainWindow { get; set; }
        public string SuccessGreeting { get; set; } = "The operation finished successfully.";
        public string SuccessTitle { get; set; } = "Success";
        public string ErrorGreeting { get; set; } = "Error occured during the operation.";
        public string ErrorTitle { get; set; } = "Error";
        /// <summary>
        /// Defaults to Auto.
        /// </summary>
        public IconType Icon { get; set; } = IconType.Auto;
    }
}
