using DevExpress.Xpf.Editors;
using ZENSANIA.DevExpressGenericDialogs.Interface;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    /// Form element for a single check box; Checked is nullable but the control only ever receives
    /// true or false.
    /// </summary>
    public class CheckBoxFormElement : IDialogFormElement
    {
        private FrameworkElement _frameworkElement;

        public CheckBoxFormElement()
        {
            CheckEdit = new CheckEdit();
            CheckEdit.EditValueChanged += (sender, args) =>
            {
                // A null or indeterminate value from the control is stored as false.
                Checked = ((bool?)args.NewValue).GetValueOrDefault();
            };
        }

        /// <summary>
        ///     Unique Element ID.
        /// </summary>
        public Guid ElementId { get; set; }

        /// <summary>
        ///     The Element name is also the property name in the given data model.
        /// </summary>
        public string ElementName { get; set; }

        /// <summary>
        ///     Label for Edit component.
        /// </summary>
        public string ElementDescription { get; set; }

        /// <summary>
        ///     Hint for Edit component.
        /// </summary>
        public string ElementHint { get; set; }

        /// <summary>
        ///     Width of the edit component. Null, for variable width.
        /// </summary>
        public int? ElementWidth { get; set; }

        public FrameworkElement FrameworkElement
        {
            get
            {
                // A null Checked is shown as unchecked.
                CheckEdit.IsChecked = Checked.GetValueOrDefault();
                CheckEdit.HorizontalAlignment = HorizontalAlignment.Left;

                _frameworkElement = CheckEdit;

                return _frameworkElement;
            }
        }

        /// <summary>
        ///     Focus on the given element.
        /// </summary>
        public void Focus()
        {
            CheckEdit?.Focus();
        }

        /// <summary>
        ///     CheckEdit for CheckboxFormElement.
        /// </summary>
        public CheckEdit CheckEdit { get; private set; }

        /// <summary>
        ///     Form element breaks the flow.
        /// </summary>
        public bool IsFlowBreak { get; set; }

        /// <summary>
        ///     Set Checked state.
        /// </summary>
        public bool? Checked { get; set; }

        /// <summary>
        ///     Save state of the element in a dictionary.
        /// </summary>
        public Dictionary<string, object> GetState()
        {
            return new Dictionary<string, object>
            {
                {"Checked", Checked}
            };
        }

        /// <summary>
        ///     Set state of the dict. to the element.
        /// </summary>
        public void SetState(Dictionary<string, object> state)
        {
            // Accepts both a bool and a string such as "True", so state read back from text still
            // restores.
            if (state.TryGetValue("Checked", out var checkedObj))
            {
                if (checkedObj is bool checkedBool)
                {
                    Checked = checkedBool;
                }
                else if (checkedObj is string checkedStr && bool.TryParse(checkedStr, out var parsedBool))
                {
                    Checked = parsedBool;
                }
            }

            if (CheckEdit != null)
            {
                CheckEdit.IsChecked = Checked.GetValueOrDefault();
            }
        }
    }
}
