using DevExpress.Xpf.Editors;
using ZENSANIA.DevExpressGenericDialogs.Interface;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ZENSANIA.DevExpressGenericDialogs.Model
{
    /// <summary>
    /// Password input; Password mirrors the control and is held as a plain string.
    /// </summary>
    public class PasswordFormElement : IDialogFormElement
    {
        private FrameworkElement _frameworkElement;

        public PasswordFormElement()
        {
            PasswordBoxEdit = new PasswordBoxEdit();
            PasswordBoxEdit.EditValueChanged += (sender, args) =>
            {
                // A value that is not a string is stored as null.
                Password = args.NewValue as string;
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
                // Pushes the stored password into the control on every read, overwriting whatever
                // was typed since the last sync.
                PasswordBoxEdit.Password = Password;
                PasswordBoxEdit.HorizontalAlignment = HorizontalAlignment.Stretch;
                PasswordBoxEdit.VerticalAlignment = VerticalAlignment.Center;
                PasswordBoxEdit.VerticalContentAlignment = VerticalAlignment.Center;

                if (ElementWidth != null)
                {
                    PasswordBoxEdit.Width = (int) ElementWidth;
                }

                _frameworkElement = PasswordBoxEdit;

                return _frameworkElement;
            }
        }

        /// <summary>
        ///     Focus on the given element.
        /// </summary>
        public void Focus()
        {
            PasswordBoxEdit?.Focus();
        }

        /// <summary>
        ///     Form element breaks the flow.
        /// </summary>
        public bool IsFlowBreak { get; set; }

        /// <summary>
        ///     The password which should be displayed in the PasswordBoxEdit.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        ///     The actual PasswordBoxEdit element.
        /// </summary>
        public PasswordBoxEdit PasswordBoxEdit { get; private set; }

        /// <summary>
        ///     Save state of the element in a dictionary.
        /// </summary>
        public Dictionary<string, object> GetState()
        {
            // The saved state holds the password as plain text, so whatever stores this dictionary
            // holds the secret too.
            return new Dictionary<string, object>
            {
                {"Password", Password}
            };
        }

        /// <summary>
        ///     Set state of the dict. to the element.
        /// </summary>
        public void SetState(Dictionary<string, object> state)
        {
            if (state.TryGetValue("Password", out var passwordObj))
            {
                // A non-string value clears the password; a missing key keeps it.
                Password = passwordObj as string;
            }

            if (PasswordBoxEdit != null)
            {
                PasswordBoxEdit.Password = Password;
            }
        }
    }
}
