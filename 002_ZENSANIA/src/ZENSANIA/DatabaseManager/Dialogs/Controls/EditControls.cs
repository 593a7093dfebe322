using System;
using System.Windows;
using System.Windows.Controls;

namespace ZENSANIA.DatabaseManager.Dialogs.Controls
{
    /// <summary>
    /// Old and new value of an edit control.
    /// </summary>
    public class EditValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public EditValueChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// Value before the change.
        /// </summary>
        public object OldValue { get; }

        /// <summary>
        /// Value after the change.
        /// </summary>
        public object NewValue { get; }
    }

    /// <summary>
    /// Check box that reports changes of its checked state as EditValueChanged.
    /// </summary>
    public class CheckEdit : CheckBox
    {
        /// <summary>
        /// Raised when the checked state changes.
        /// </summary>
        public event EventHandler<EditValueChangedEventArgs> EditValueChanged;

        /// <inheritdoc />
        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(false, true));
        }

        /// <inheritdoc />
        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(true, false));
        }
    }

    /// <summary>
    /// Combo box that reports selection changes as EditValueChanged.
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        /// <summary>
        /// Raised when the selected item changes.
        /// </summary>
        public event EventHandler<EditValueChangedEventArgs> EditValueChanged;

        /// <inheritdoc />
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            object oldValue = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(oldValue, SelectedItem));
        }
    }

    /// <summary>
    /// List box (used as a radio group) that reports selection changes as SelectedIndexChanged.
    /// </summary>
    public class ListBoxEdit : ListBox
    {
        /// <summary>
        /// Raised when the selected index changes.
        /// </summary>
        public event EventHandler SelectedIndexChanged;

        /// <inheritdoc />
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Text box that reports text changes as EditValueChanged.
    /// </summary>
    public class TextEdit : TextBox
    {
        private string _lastText = string.Empty;

        /// <summary>
        /// Raised when the text changes.
        /// </summary>
        public event EventHandler<EditValueChangedEventArgs> EditValueChanged;

        /// <inheritdoc />
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            string oldText = _lastText;
            _lastText = Text;
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(oldText, Text));
        }
    }
}
