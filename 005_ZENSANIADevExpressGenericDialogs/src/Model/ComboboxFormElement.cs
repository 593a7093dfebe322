using DevExpress.Xpf.Editors;
using ZENSANIA.DevExpressGenericDialogs.Interface;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    /// Drop-down form element; SelectedItem mirrors the control's edit value, which is the
    /// ValueMember value when ValueMember is set.
    /// </summary>
    public class ComboboxFormElement : IDialogFormElement
    {
        private FrameworkElement _frameworkElement;

        public ComboboxFormElement()
        {
            ComboBoxEdit = new ComboBoxEdit();
            // Stores whatever the control reports, including null after the clear button is used.
            ComboBoxEdit.EditValueChanged += (sender, args) => { SelectedItem = args.NewValue; };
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
                ComboBoxEdit.ItemsSource = ItemSource;
                ComboBoxEdit.DisplayMember = DisplayMember;
                ComboBoxEdit.ValueMember = ValueMember;
                ComboBoxEdit.EditValue = SelectedItem;
                // Text editing is turned off so only entries from ItemSource can be chosen.
                ComboBoxEdit.IsTextEditable = false;
                ComboBoxEdit.HorizontalAlignment = HorizontalAlignment.Stretch;
                ComboBoxEdit.VerticalAlignment = VerticalAlignment.Center;
                ComboBoxEdit.VerticalContentAlignment = VerticalAlignment.Center;

                // The clear button appears only when EnableClearValue is true; otherwise a
                // selection cannot be reset to null from the UI.
                ComboBoxEdit.NullValueButtonPlacement =
                    EnableClearValue ? EditorPlacement.EditBox : EditorPlacement.None;

                if (ElementWidth != null)
                {
                    // Without ElementWidth the box stretches to fill the width its container gives
                    // it.
                    ComboBoxEdit.Width = (int) ElementWidth;
                }

                _frameworkElement = ComboBoxEdit;

                return _frameworkElement;
            }
        }

        /// <summary>
        ///     Focus on the given element.
        /// </summary>
        public void Focus()
        {
            ComboBoxEdit?.Focus();
        }

        /// <summary>
        ///     Form element breaks the flow.
        /// </summary>
        public bool IsFlowBreak { get; set; }

        /// <summary>
        ///     Set EnableClearValue.
        /// </summary>
        public bool EnableClearValue { get; set; }

        /// <summary>
        ///     Set Itemsource.
        /// </summary>
        public List<object> ItemSource { get; set; }

        /// <summary>
        ///     Set SelectedItem.
        /// </summary>
        public object SelectedItem { get; set; }

        /// <summary>
        ///     Display Member of the items.
        /// </summary>
        public string DisplayMember { get; set; }

        /// <summary>
        ///     Value Member of the items.
        /// </summary>
        public string ValueMember { get; set; }

        /// <summary>
        ///     ComboboxEdit for ComboboxFormElement.
        /// </summary>
        public ComboBoxEdit ComboBoxEdit { get; set; }

        /// <summary>
        ///     Save state of the element in a dictionary.
        /// </summary>
        public Dictionary<string, object> GetState()
        {
            return new Dictionary<string, object>
            {
                {"SelectedItem", SelectedItem}
            };
        }

        /// <summary>
        ///     Set state of the dict. to the element.
        /// </summary>
        public void SetState(Dictionary<string, object> state)
        {
            // A missing key keeps the current selection; a stored null clears it.
            if (state.TryGetValue("SelectedItem", out var selectedItemObj))
            {
                SelectedItem = selectedItemObj;
            }

            if (ComboBoxEdit != null)
            {
                ComboBoxEdit.EditValue = SelectedItem;
            }
        }
    }
}
