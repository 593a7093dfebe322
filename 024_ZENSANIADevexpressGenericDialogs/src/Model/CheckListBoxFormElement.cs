/*
 * Presents a list of items as a checked list box in a dialog form. Reading FrameworkElement copies
 * ItemSource, DisplayMember, ValueMember and SelectedItems into the reused ListBoxEdit, switches
 * it to the checked-list style and applies ElementWidth if one is set. The constructor's
 * value-change handler writes the editor's selection back to SelectedItems.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using ZENSANIA.DevexpressGenericDialogsCore.Interface;

namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    public class CheckListBoxFormElement : IDialogFormElement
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
                // Every property is assigned again on each read, so the control reflects the
                // model's current items and selection at the moment it is taken.
                ListBoxEdit.ItemsSource = ItemSource;
                ListBoxEdit.DisplayMember = DisplayMember;
                ListBoxEdit.ValueMember = ValueMember;
                ListBoxEdit.EditValue = SelectedItems;
                ListBoxEdit.StyleSettings = new CheckedListBoxEditStyleSettings();
                // Without ElementWidth the editor keeps its default width, and the layout decides
                // its size.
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
        public List<object> SelectedItems { get; set; }

        public string DisplayMember { get; set; }

        /// <summary>
        /// Name des Properties, welches als unqiue Key genutzt wird.
        /// Kann mit der Mehrfachauswahl von Eigenschaften bei Excel-Duplikaten genutzt werden
        /// </summary>
        public string ValueMember { get; set; }

        public ListBoxEdit ListBoxEdit { get; set; }

        public CheckListBoxFormElement()
        {
            ListBoxEdit = new ListBoxEdit();
            ListBoxEdit.EditValueChanged += (sender, args) =>
            {
                // The as cast leaves SelectedItems null whenever the editor reports a value that
                // is not a List<object>, including a null value.
                SelectedItems = args.NewValue as List<object>;
            };
        }
    }
}
