using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using ZENSANIA.DatabaseManager.Dialogs.Controls;
using ZENSANIA.DatabaseManager.Dialogs.Enum;
using ZENSANIA.DatabaseManager.Dialogs.Interface;

namespace ZENSANIA.DatabaseManager.Dialogs.Model
{
    /// <summary>
    /// Shared members of the form elements; the control is built on first use and keeps the value in sync.
    /// </summary>
    public abstract class FormElementBase : IDialogFormElement
    {
        private Control _control;

        /// <inheritdoc />
        public string ElementDescription { get; set; }

        /// <inheritdoc />
        public string ElementHint { get; set; }

        /// <inheritdoc />
        public int? ElementWidth { get; set; }

        /// <inheritdoc />
        public bool IsFlowBreak { get; set; }

        /// <inheritdoc />
        public Control GetControl()
        {
            if (_control == null)
            {
                _control = CreateControl();
                if (ElementWidth.HasValue)
                {
                    _control.Width = ElementWidth.Value;
                    _control.HorizontalAlignment = HorizontalAlignment.Left;
                }
            }

            return _control;
        }

        /// <inheritdoc />
        public virtual void Focus()
        {
            GetControl().Focus();
        }

        /// <summary>
        /// Builds the control bound to the element's value.
        /// </summary>
        protected abstract Control CreateControl();
    }

    /// <summary>
    /// Check box element.
    /// </summary>
    public class CheckBoxFormElement : FormElementBase
    {
        /// <summary>
        /// Whether the box is checked.
        /// </summary>
        public bool? Checked
        {
            get => CheckEdit.IsChecked;
            set => CheckEdit.IsChecked = value;
        }

        /// <summary>
        /// The check box.
        /// </summary>
        public CheckEdit CheckEdit { get; } = new();

        /// <inheritdoc />
        protected override Control CreateControl()
        {
            return CheckEdit;
        }
    }

    /// <summary>
    /// Drop-down element.
    /// </summary>
    public class ComboboxFormElement : FormElementBase
    {
        private object _selectedItem;

        /// <summary>
        /// Items to choose from.
        /// </summary>
        public List<object> ItemSource { get; set; }

        /// <summary>
        /// Chosen item.
        /// </summary>
        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                ComboBoxEdit.SelectedItem = value;
            }
        }

        /// <summary>
        /// Property of an item that is shown.
        /// </summary>
        public string DisplayMember { get; set; }

        /// <summary>
        /// Property of an item that is its value.
        /// </summary>
        public string ValueMember { get; set; }

        /// <summary>
        /// Whether the user may clear the choice (Delete key).
        /// </summary>
        public bool EnableClearValue { get; set; }

        /// <summary>
        /// The combo box.
        /// </summary>
        public ComboBoxEdit ComboBoxEdit { get; } = new();

        /// <inheritdoc />
        protected override Control CreateControl()
        {
            object selected = _selectedItem;
            ComboBoxEdit.ItemsSource = ItemSource;
            ComboBoxEdit.DisplayMemberPath = DisplayMember;
            ComboBoxEdit.SelectedValuePath = ValueMember;
            ComboBoxEdit.SelectedItem = selected;
            ComboBoxEdit.SelectionChanged += (_, _) => _selectedItem = ComboBoxEdit.SelectedItem;
            if (EnableClearValue)
            {
                ComboBoxEdit.KeyDown += (_, e) =>
                {
                    if (e.Key == System.Windows.Input.Key.Delete)
                    {
                        ComboBoxEdit.SelectedItem = null;
                    }
                };
            }

            return ComboBoxEdit;
        }
    }

    /// <summary>
    /// Password element.
    /// </summary>
    public class PasswordFormElement : FormElementBase
    {
        private readonly PasswordBox _passwordBox = new();

        /// <summary>
        /// The typed password.
        /// </summary>
        public string Password
        {
            get => _passwordBox.Password;
            set => _passwordBox.Password = value ?? string.Empty;
        }

        /// <inheritdoc />
        protected override Control CreateControl()
        {
            return _passwordBox;
        }
    }

    /// <summary>
    /// Path element: a text box with a browse button.
    /// </summary>
    public class PathSelectorFormElement : FormElementBase
    {
        private readonly TextEdit _textEdit = new();

        /// <summary>
        /// Creates the element for the kind of path.
        /// </summary>
        public PathSelectorFormElement(PathSelectorType selectorType)
        {
            SelectorType = selectorType;
        }

        /// <summary>
        /// Kind of path picked.
        /// </summary>
        public PathSelectorType SelectorType { get; }

        /// <summary>
        /// Picked path; several files are joined with ';'.
        /// </summary>
        public string Path
        {
            get => _textEdit.Text;
            set => _textEdit.Text = value ?? string.Empty;
        }

        /// <summary>
        /// Whether the path may be typed.
        /// </summary>
        public bool? PathIsTextEditable { get; set; }

        /// <inheritdoc />
        protected override Control CreateControl()
        {
            _textEdit.IsReadOnly = PathIsTextEditable == false;
            Button browse = new() { Content = "...", Margin = new Thickness(4, 0, 0, 0), MinWidth = 30 };
            browse.Click += (_, _) => Browse();
            DockPanel panel = new();
            DockPanel.SetDock(browse, Dock.Right);
            panel.Children.Add(browse);
            panel.Children.Add(_textEdit);
            return new ContentControl { Content = panel, Focusable = false };
        }

        /// <inheritdoc />
        public override void Focus()
        {
            _textEdit.Focus();
        }

        private void Browse()
        {
            switch (SelectorType)
            {
                case PathSelectorType.Folder:
                    OpenFolderDialog folderDialog = new() { InitialDirectory = Path };
                    if (folderDialog.ShowDialog() == true)
                    {
                        Path = folderDialog.FolderName;
                    }

                    break;
                case PathSelectorType.SaveFile:
                    SaveFileDialog saveDialog = new() { FileName = Path };
                    if (saveDialog.ShowDialog() == true)
                    {
                        Path = saveDialog.FileName;
                    }

                    break;
                default:
                    OpenFileDialog openDialog = new() { Multiselect = SelectorType == PathSelectorType.MultipleFiles };
                    if (openDialog.ShowDialog() == true)
                    {
                        Path = string.Join(";", openDialog.FileNames);
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// One-of-many element shown as a list.
    /// </summary>
    public class RadioGroupFormElement : FormElementBase
    {
        private object _selectedItem;

        /// <summary>
        /// Options.
        /// </summary>
        public List<object> ItemSource { get; set; }

        /// <summary>
        /// Chosen option.
        /// </summary>
        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                ListBoxEdit.SelectedItem = value;
            }
        }

        /// <summary>
        /// Property of an option that is shown.
        /// </summary>
        public string DisplayMember { get; set; }

        /// <summary>
        /// Property of an option that is its value.
        /// </summary>
        public string ValueMember { get; set; }

        /// <summary>
        /// The list of options.
        /// </summary>
        public ListBoxEdit ListBoxEdit { get; } = new() { SelectionMode = SelectionMode.Single };

        /// <inheritdoc />
        protected override Control CreateControl()
        {
            object selected = _selectedItem;
            ListBoxEdit.ItemsSource = ItemSource;
            ListBoxEdit.DisplayMemberPath = DisplayMember;
            ListBoxEdit.SelectedValuePath = ValueMember;
            ListBoxEdit.SelectedItem = selected;
            ListBoxEdit.SelectionChanged += (_, _) => _selectedItem = ListBoxEdit.SelectedItem;
            return ListBoxEdit;
        }
    }

    /// <summary>
    /// Read-only text element.
    /// </summary>
    public class TextFormElement : FormElementBase
    {
        /// <summary>
        /// Shown text.
        /// </summary>
        public string Text
        {
            get => TextBlock.Text;
            set => TextBlock.Text = value;
        }

        /// <summary>
        /// Replaces the shown text.
        /// </summary>
        public string NewValue
        {
            set => Text = value;
        }

        /// <summary>
        /// The text block.
        /// </summary>
        public TextBlock TextBlock { get; } = new() { TextWrapping = TextWrapping.Wrap };

        /// <inheritdoc />
        protected override Control CreateControl()
        {
            return new ContentControl { Content = TextBlock, Focusable = false };
        }
    }

    /// <summary>
    /// Text input element.
    /// </summary>
    public class TextBoxFormElement : FormElementBase
    {
        /// <summary>
        /// Typed text; null while the box is empty.
        /// </summary>
        public string Text
        {
            get => string.IsNullOrEmpty(TextEdit.Text) ? null : TextEdit.Text;
            set => TextEdit.Text = value ?? string.Empty;
        }

        /// <summary>
        /// Height of the box; null for one line.
        /// </summary>
        public int? ElementHeight { get; set; }

        /// <summary>
        /// Whether the box takes several lines.
        /// </summary>
        public bool Multiline { get; set; }

        /// <summary>
        /// The text box.
        /// </summary>
        public TextEdit TextEdit { get; } = new();

        /// <inheritdoc />
        protected override Control CreateControl()
        {
            TextEdit.AcceptsReturn = Multiline;
            TextEdit.TextWrapping = Multiline ? TextWrapping.Wrap : TextWrapping.NoWrap;
            if (ElementHeight.HasValue)
            {
                TextEdit.Height = ElementHeight.Value;
            }

            return TextEdit;
        }
    }
}
