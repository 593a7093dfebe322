using ZENSANIA.DevExpressGenericDialogs.Interface;
using System.Collections.Generic;
using System.Windows;

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    /// One tab of a form dialog; element order in the list is the order they are supplied.
    /// </summary>
    public class FormDialogTabs
    {
        /// <summary>
        ///     Tab Header Name.
        /// </summary>
        public string TabName { get; set; }

        /// <summary>
        ///     List of all components to show in the specific tab.
        /// </summary>
        public List<IDialogFormElement> DialogFormElements { get; set; }
    }
}
