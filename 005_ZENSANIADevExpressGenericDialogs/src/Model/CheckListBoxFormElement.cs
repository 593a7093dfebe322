using DevExpress.Xpf.Editors;
using ZENSANIA.DevExpressGenericDialogs.Interface;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    /// Form element showing a checked list; SelectedItems mirrors the control's edit value.
    /// </summary>
    public class CheckListBoxFormElement : IDialogFormElement
    {
        private FrameworkElement _frameworkElement;

        public CheckListBoxFormElement()
        {
            ListBoxEdit = new ListBoxEdit();
            // If the new value is not a List<object>, the cast gives null and the stored selection
            // is cleared.
            ListBoxEdit.EditValueChanged += (sender, args) => { SelectedItems = args.NewValue as List<object>; };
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

        /// <summary>
        /// Each read pushes the current properties into the same ListBoxEdit and returns it, so
        /// repeated reads do not create new controls.
        /// </summary>
        public FrameworkElement FrameworkElement
        {
            get
            {
                ListBoxEdit.ItemsSource = ItemSource;
                ListBoxEdit.DisplayMember = DisplayMember;
                ListBoxEdit.ValueMember = ValueMember;
                // Assigning the edit value can raise EditValueChanged, which writes back into
                // SelectedItems.
                ListBoxEdit.EditValue = SelectedItems;

                // The checked style is what turns the plain list box into a multi-select check
                // list.
                ListBoxEdit.StyleSettings = new CheckedListBoxEditStyleSettings();

                if (ElementWidth != null)
                {
                    ListBoxEdit.Width = (int) ElementWidth;
                }

                _frameworkElement = ListBoxEdit;

                return _frameworkElement;
            }
        }

        /// <summary>
        ///     Focus on the given element.
        /// </summary>
        public void Focus()
        {
            ListBoxEdit?.Focus();
        }

        /// <summary>
        ///     Form element breaks the flow.
        /// </summary>
        public bool IsFlowBreak { get; set; }

        /// <summary>
        ///     Set ItemSource.
        /// </summary>
        public List<object> ItemSource { get; set; }

        /// <summary>
        ///     List of selected items.
        /// </summary>
        public List<object> SelectedItems { get; set; }

        /// <summary>
        ///     Display Member of the items.
        /// </summary>
        public string DisplayMember { get; set; }

        /// <summary>
        ///     Value Member of the items.
        /// </summary>
        public string ValueMember { get; set; }

        /// <summary>
        ///     Actual Listbox for CheckListBoxFormElement.
        /// </summary>
        public ListBoxEdit ListBoxEdit { get; set; }

        /// <summary>
        ///     Save state of the element in a dictionary.
        /// </summary>
        public Dictionary<string, object> GetState()
        {
            return new Dictionary<string, object>
            {
                {"SelectedItems", SelectedItems}
            };
        }

        /// <summary>
        ///     Set state of the dict. to the element.
        /// </summary>
        public void SetState(Dictionary<string, object> state)
        {
            // A missing key keeps the current selection; a value that is not a List<object> clears
            // it.
            if (state.TryGetValue("SelectedItems", out var selectedItemsObj))
            {
                SelectedItems = selectedItemsObj as List<object>;
            }

            // Also refreshes the live control so a restore after the control was shown becomes
            // visible.
            if (ListBoxEdit != null)
            {
                ListBoxEdit.EditValue = SelectedItems;
            }
        }
    }
}
