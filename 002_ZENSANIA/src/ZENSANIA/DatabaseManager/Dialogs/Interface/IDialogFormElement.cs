using System.Windows.Controls;

namespace ZENSANIA.DatabaseManager.Dialogs.Interface
{
    /// <summary>
    /// One labelled input of a form dialog.
    /// </summary>
    public interface IDialogFormElement
    {
        /// <summary>
        /// Label shown in front of the control.
        /// </summary>
        string ElementDescription { get; set; }

        /// <summary>
        /// Tooltip of the control.
        /// </summary>
        string ElementHint { get; set; }

        /// <summary>
        /// Width of the control; null for variable width.
        /// </summary>
        int? ElementWidth { get; set; }

        /// <summary>
        /// Form element breaks the flow.
        /// </summary>
        bool IsFlowBreak { get; set; }

        /// <summary>
        /// The control that edits the element's value, built once.
        /// </summary>
        Control GetControl();

        /// <summary>
        /// Focus on the element's control.
        /// </summary>
        void Focus();
    }
}
