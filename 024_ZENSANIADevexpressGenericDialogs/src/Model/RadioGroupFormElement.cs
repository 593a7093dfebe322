/*
 * Presents a single choice from a list as a group of radio buttons in a dialog form, using a
 * ListBoxEdit with the radio style. Reading FrameworkElement pushes ItemSource, DisplayMember,
 * ValueMember and SelectedItem into the editor, along with its layout and optional width. The
 * constructor's value-change handler writes each new selection back to SelectedItem.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Editors;
using ZENSANIA.DevexpressGenericDialogsCore.Interface;

namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    public class RadioGroupFormElement : IDialogFormElement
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
                ListBoxEdit.ItemsSource = ItemSource;
                ListBoxEdit.DisplayMember = DisplayMember;
                ListBoxEdit.ValueMember = ValueMember;
                // SelectedItem is applied as EditValue. When ValueMember is set, the editor
                // matches this value against that member of each item to find the one to
                // preselect.
                ListBoxEdit.EditValue = SelectedItem;
                ListBoxEdit.HorizontalAlignment = HorizontalAlignment.Stretch;
                ListBoxEdit.VerticalAlignment = VerticalAlignment.Center;
                ListBoxEdit.VerticalContentAlignment = VerticalAlignment.Center;
                // Unlike the checked list element, the radio style allows one selection, so
                // EditValue is a single object, not a list.
                ListBoxEdit.StyleSettings = new RadioListBoxEditStyleSettings();
                if (ElementWidth.HasValue) ListBoxEdit.Width = ElementWidth.Value;
                _frameworkElement = ListBoxEdit;
                return _frameworkElement;
            }
        }

        public void Focus()
        {
            ListBoxEdit?.Focus();
        }

        public bool IsFlowBreak { get; set; }

        public List<object> ItemSource { get; set; }
        public object SelectedItem { get; set; }

        public string DisplayMember { get; set; }

        /// <summary>
        /// Name des Properties, welches als unqiue Key genutzt wird.
        /// Kann mit der Mehrfachauswahl von Eigenschaften bei Excel-Duplikaten genutzt werden
        /// </summary>
        public string ValueMember { get; set; }


        public ListBoxEdit ListBoxEdit { get; private set; }

        public RadioGroupFormElement()
        {
            ListBoxEdit = new ListBoxEdit();

            // SelectedItem takes the new value as it is, with no cast. When ValueMember is set,
            // that is the member value and not the whole item.
            ListBoxEdit.EditValueChanged += (sender, args) => { SelectedItem = args.NewValue; };
        }
    }
}
