/*
 * Wraps a DevExpress PasswordBoxEdit as a dialog form element whose Password property mirrors the
 * editor. FrameworkElement writes the stored password into the box and sets its layout and
 * optional width. The constructor's handler copies every edit back into Password.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Editors;
using ZENSANIA.DevexpressGenericDialogsCore.Interface;

namespace ZENSANIA.DevexpressGenericDialogsCore.Model
{
    public class PasswordFormElement : IDialogFormElement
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
                // A preset Password appears, masked, when the control is built. A later read
                // writes the model's current value into the box, and the change handler keeps that
                // value equal to the box.
                PasswordBoxEdit.Password = Password;
                PasswordBoxEdit.HorizontalAlignment = HorizontalAlignment.Stretch;
                PasswordBoxEdit.VerticalAlignment = VerticalAlignment.Center;
                PasswordBoxEdit.VerticalContentAlignment = VerticalAlignment.Center;
                if (ElementWidth.HasValue) PasswordBoxEdit.Width = ElementWidth.Value;
                _frameworkElement = PasswordBoxEdit;
                return _frameworkElement;
            }
        }

        public void Focus()
        {
            PasswordBoxEdit?.Focus();
        }

        public bool IsFlowBreak { get; set; }
        public string Password { get; set; }


        public PasswordBoxEdit PasswordBoxEdit { get; private set; }

        public PasswordFormElement()
        {
            PasswordBoxEdit = new PasswordBoxEdit();
            // A new value that is not a string leaves Password null.
            PasswordBoxEdit.EditValueChanged += (sender, args) => { Password = args.NewValue as string; };
        }
    }
}
