/*
 * Wraps a DevExpress CheckEdit as a dialog form element and keeps the nullable Checked property in
 * step with it. FrameworkElement pushes Checked into the editor, and the constructor's
 * value-change handler writes the user's choice back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using ZENSANIA.DevexpressGenericDialogsCore.Interface;

namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    public class CheckBoxFormElement : IDialogFormElement
    {
        private FrameworkElement _frameworkElement;

        public Guid ElementId { get; set; }
        public string ElementName { get; set; }
        public string ElementDescription { get; set; }
        public string ElementHint { get; set; }
        public int? ElementWidth { get; set; }
        public bool IsFlowBreak { get; set; }
        public FrameworkElement FrameworkElement
        {
            get
            {
                // Only true ticks the box, so both null and false are shown as unchecked.
                CheckEdit.IsChecked = Checked == true;
                CheckEdit.HorizontalAlignment = HorizontalAlignment.Left;

                _frameworkElement = CheckEdit;
                return _frameworkElement;
            }
        }

        public void Focus()
        {
            CheckEdit?.Focus();
        }

        public CheckEdit CheckEdit { get; private set; }
        public bool? Checked { get; set; }

        public CheckBoxFormElement()
        {
            CheckEdit = new CheckEdit();
            CheckEdit.EditValueChanged += (sender, args) =>
            {
                // Any value other than true is stored as false, so after the first change Checked
                // holds true or false and is no longer null.
                Checked = (bool?)args.NewValue == true;
            };
        }
    }
}
