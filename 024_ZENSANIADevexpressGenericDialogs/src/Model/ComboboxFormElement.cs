/*
 * Presents a single choice from a list as a DevExpress combo box in a dialog form. Reading
 * FrameworkElement pushes ItemSource, DisplayMember, ValueMember and SelectedItem into the reused
 * ComboBoxEdit and sets its alignment and clear button. The constructor's value-change handler
 * copies each new editor value back into SelectedItem.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Editors;
using ZENSANIA.DevexpressGenericDialogsCore.Interface;

namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    public class ComboboxFormElement : IDialogFormElement
    {
        private FrameworkElement _frameworkElement;
        public Guid ElementId { get; set; }
        public string ElementName { get; set; }
        public string ElementDescription { get; set; }
        public string ElementHint { get; set; }
        public int? ElementWidth { get; set; }

        public FrameworkElement FrameworkElement
        {
            get
            {
                ComboBoxEdit.ItemsSource = ItemSource;
                ComboBoxEdit.DisplayMember = DisplayMember;
                ComboBoxEdit.ValueMember = ValueMember;
                ComboBoxEdit.EditValue = SelectedItem;
                // Typing is turned off, so the user can only pick one of the entries in ItemSource
                // and cannot enter a free value.
                ComboBoxEdit.IsTextEditable = false;
                ComboBoxEdit.HorizontalAlignment = HorizontalAlignment.Stretch;
                ComboBoxEdit.VerticalAlignment = VerticalAlignment.Center;
                ComboBoxEdit.VerticalContentAlignment = VerticalAlignment.Center;
                // EnableClearValue decides whether a clear button appears in the edit box. When it
                // is false, that button is not available to reset the choice.
                ComboBoxEdit.NullValueButtonPlacement = EnableClearValue
                    ? EditorPlacement.EditBox
                    : EditorPlacement.None;
                // The width is applied only when ElementWidth has a value. Otherwise the Stretch
                // alignment set above lets the box fill its slot.
                if (ElementWidth.HasValue) ComboBoxEdit.Width = ElementWidth.Value;
                _frameworkElement = ComboBoxEdit;
                return _frameworkElement;
            }
        }

        public void Focus()
        {
            ComboBoxEdit?.Focus();
        }

        public bool IsFlowBreak { get; set; }
        public bool EnableClearValue { get; set; }

        public List<object> ItemSource { get; set; }
        public object SelectedItem { get; set; }

        public string DisplayMember { get; set; }

        /// <summary>
        /// Name des Properties, welches als unqiue Key genutzt wird.
        /// Kann mit der Mehrfachauswahl von Eigenschaften bei Excel-Duplikaten genutzt werden
        /// </summary>
        public string ValueMember { get; set; }

        public ComboBoxEdit ComboBoxEdit { get; set; }

        public ComboboxFormElement()
        {
            ComboBoxEdit = new ComboBoxEdit();
            ComboBoxEdit.EditValueChanged += (sender, args) =>
            {
                // When ValueMember is set, DevExpress editors report that member's value as
                // EditValue, so SelectedItem then holds that value rather than the whole item.
                SelectedItem = args.NewValue;
            };
        }
    }
}
