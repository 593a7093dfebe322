// Stand-in for DevExpress.Xpf.Editors (DevExpress is not served on NuGet): the editors derive from the nearest
// WPF controls (TextBox, ComboBox, ListBox, DatePicker, CheckBox) and add the DevExpress EditValue with its
// EditValueChanged event. Only the members that 005 and 002 call.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    ///     Old and new edit value.
    /// </summary>
    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        ///     Create the event args.
        /// </summary>
        public EditValueChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        ///     The edit value before the change.
        /// </summary>
        public object OldValue { get; }

        /// <summary>
        ///     The edit value after the change.
        /// </summary>
        public object NewValue { get; }
    }

    /// <summary>
    ///     Handler of an edit value change.
    /// </summary>
    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    /// <summary>
    ///     Base of the editor style settings.
    /// </summary>
    public class BaseEditStyleSettings
    {
    }

    /// <summary>
    ///     List box with a check box per item (several items).
    /// </summary>
    public class CheckedListBoxEditStyleSettings : BaseEditStyleSettings
    {
    }

    /// <summary>
    ///     List box with a radio button per item (one item).
    /// </summary>
    public class RadioListBoxEditStyleSettings : BaseEditStyleSettings
    {
    }

    /// <summary>
    ///     Date editor with a calendar drop-down.
    /// </summary>
    public class DateEditCalendarStyleSettings : BaseEditStyleSettings
    {
    }

    /// <summary>
    ///     Date editor with a picker drop-down.
    /// </summary>
    public class DateEditPickerStyleSettings : BaseEditStyleSettings
    {
    }

    /// <summary>
    ///     Combo box whose items are checked (several items).
    /// </summary>
    public class CheckedComboBoxStyleSettings : BaseEditStyleSettings
    {
    }

    /// <summary>
    ///     Where an editor shows a button.
    /// </summary>
    public enum EditorPlacement
    {
        None,
        EditBox
    }

    /// <summary>
    ///     Glyph of an editor button.
    /// </summary>
    public enum GlyphKind
    {
        None = 0,
        Apply = 4
    }

    internal static class EditValueSupport
    {
        /// <summary>
        ///     Register the EditValue property of an editor; changes go to the editor's handler.
        /// </summary>
        public static DependencyProperty Register(Type owner, Action<DependencyObject, object, object> changed)
        {
            return DependencyProperty.Register("EditValue", typeof(object), owner,
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => changed(d, e.OldValue, e.NewValue)));
        }

        /// <summary>
        ///     The value of an item: the item itself, or its <paramref name="valueMember"/> property.
        /// </summary>
        public static object ValueOf(object item, string valueMember)
        {
            if (item == null || string.IsNullOrEmpty(valueMember))
            {
                return item;
            }

            return item.GetType().GetProperty(valueMember)?.GetValue(item);
        }

        /// <summary>
        ///     The item of <paramref name="items"/> whose value equals <paramref name="value"/>.
        /// </summary>
        public static object ItemOf(IEnumerable items, object value, string valueMember)
        {
            if (items == null || value == null)
            {
                return null;
            }

            return items.Cast<object>().FirstOrDefault(x => Equals(ValueOf(x, valueMember), value));
        }
    }

    /// <summary>
    ///     Text editor: a WPF text box whose text is the edit value.
    /// </summary>
    public class TextEdit : TextBox
    {
        /// <summary>
        ///     The edit value.
        /// </summary>
        public static readonly DependencyProperty EditValueProperty = EditValueSupport.Register(typeof(TextEdit),
            (d, o, n) => ((TextEdit)d).OnEditValueChanged(o, n));

        private bool _syncing;

        /// <summary>
        ///     The edited value.
        /// </summary>
        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }


        /// <summary>
        ///     Raised after the edit value changed.
        /// </summary>
        public event EditValueChangedEventHandler EditValueChanged;

        /// <inheritdoc />
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (!_syncing)
            {
                _syncing = true;
                EditValue = Text;
                _syncing = false;
            }
        }

        private void OnEditValueChanged(object oldValue, object newValue)
        {
            if (!_syncing)
            {
                _syncing = true;
                Text = newValue?.ToString() ?? string.Empty;
                _syncing = false;
            }

            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(oldValue, newValue));
        }
    }

    /// <summary>
    ///     A button of a <see cref="ButtonEdit"/>.
    /// </summary>
    public class ButtonInfo
    {
        /// <summary>
        ///     The glyph of the button.
        /// </summary>
        public GlyphKind GlyphKind { get; set; }

        /// <summary>
        ///     Raised when the button is clicked.
        /// </summary>
        public event RoutedEventHandler Click;

        internal void RaiseClick(object sender, RoutedEventArgs args) => Click?.Invoke(sender, args);
    }

    /// <summary>
    ///     The buttons of a <see cref="ButtonEdit"/>.
    /// </summary>
    public class ButtonInfoCollection : List<ButtonInfo>
    {
    }

    /// <summary>
    ///     Text editor with buttons on its right side.
    /// </summary>
    public class ButtonEdit : TextEdit
    {
        private ButtonInfoCollection _buttons = new();
        private bool? _isTextEditable = true;

        /// <summary>
        ///     A text box template with a button row on the right.
        /// </summary>
        public ButtonEdit()
        {
            var dock = new FrameworkElementFactory(typeof(DockPanel));
            var buttons = new FrameworkElementFactory(typeof(StackPanel), "PART_Buttons");
            buttons.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            buttons.SetValue(DockPanel.DockProperty, Dock.Right);
            dock.AppendChild(buttons);
            dock.AppendChild(new FrameworkElementFactory(typeof(ScrollViewer), "PART_ContentHost"));
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.AppendChild(dock);
            Template = new ControlTemplate(typeof(ButtonEdit)) { VisualTree = border };
        }

        /// <summary>
        ///     Whether the text can be typed; false shows it read-only.
        /// </summary>
        public bool? IsTextEditable
        {
            get => _isTextEditable;
            set
            {
                _isTextEditable = value;
                IsReadOnly = value == false;
            }
        }

        /// <summary>
        ///     Whether the default button is shown (the stand-in shows only <see cref="Buttons"/>).
        /// </summary>
        public bool AllowDefaultButton { get; set; } = true;

        /// <summary>
        ///     The buttons; replacing the collection rebuilds the button row.
        /// </summary>
        public ButtonInfoCollection Buttons
        {
            get => _buttons;
            set
            {
                _buttons = value ?? new ButtonInfoCollection();
                BuildButtons();
            }
        }

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            BuildButtons();
        }

        private void BuildButtons()
        {
            if (GetTemplateChild("PART_Buttons") is not StackPanel panel)
            {
                return;
            }

            panel.Children.Clear();
            foreach (var info in _buttons)
            {
                var button = new Button { Content = info.GlyphKind == GlyphKind.Apply ? "..." : " ", MinWidth = 22 };
                button.Click += info.RaiseClick;
                panel.Children.Add(button);
            }
        }
    }

    /// <summary>
    ///     Password editor: a WPF password box inside the editor.
    /// </summary>
    public class PasswordBoxEdit : ContentControl
    {
        private readonly PasswordBox _passwordBox = new();

        /// <summary>
        ///     Hosts the password box.
        /// </summary>
        public PasswordBoxEdit()
        {
            Content = _passwordBox;
            _passwordBox.PasswordChanged += (sender, args) =>
                EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(null, _passwordBox.Password));
        }

        /// <summary>
        ///     The password.
        /// </summary>
        public string Password
        {
            get => _passwordBox.Password;
            set => _passwordBox.Password = value ?? string.Empty;
        }

        /// <summary>
        ///     Raised after the password changed.
        /// </summary>
        public event EditValueChangedEventHandler EditValueChanged;

        /// <summary>
        ///     Focus the password box.
        /// </summary>
        public new bool Focus() => _passwordBox.Focus();
    }

    /// <summary>
    ///     Check editor: a WPF check box whose state is the edit value.
    /// </summary>
    public class CheckEdit : CheckBox
    {
        /// <summary>
        ///     Raised after the check state changed.
        /// </summary>
        public event EditValueChangedEventHandler EditValueChanged;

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
    ///     Combo box editor: the edit value is the selected item's value, or with
    ///     <see cref="CheckedComboBoxStyleSettings"/> a list of the checked values (picking an item toggles it).
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        /// <summary>
        ///     The edit value.
        /// </summary>
        public static readonly DependencyProperty EditValueProperty = EditValueSupport.Register(typeof(ComboBoxEdit),
            (d, o, n) => ((ComboBoxEdit)d).OnEditValueChanged(o, n));

        private readonly List<object> _checked = new();
        private bool _syncing;
        private string _valueMember;

        /// <summary>
        ///     The edited value.
        /// </summary>
        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        /// <summary>
        ///     The item property that is shown.
        /// </summary>
        public string DisplayMember
        {
            get => DisplayMemberPath;
            set => DisplayMemberPath = value;
        }

        /// <summary>
        ///     The item property that is the value.
        /// </summary>
        public string ValueMember
        {
            get => _valueMember;
            set
            {
                _valueMember = value;
                SelectedValuePath = value;
            }
        }

        /// <summary>
        ///     Whether text can be typed.
        /// </summary>
        public bool? IsTextEditable
        {
            get => IsEditable;
            set => IsEditable = value != false;
        }

        /// <summary>
        ///     Where the clear button is shown (kept for the callers).
        /// </summary>
        public EditorPlacement? NullValueButtonPlacement { get; set; }


        /// <summary>
        ///     The style: <see cref="CheckedComboBoxStyleSettings"/> makes it a multi-select.
        /// </summary>
        public BaseEditStyleSettings StyleSettings { get; set; }

        /// <summary>
        ///     The checked items (checked style) or the selected item.
        /// </summary>
        public List<object> SelectedItems => IsChecked
            ? _checked.ToList()
            : SelectedItem != null ? new List<object> { SelectedItem } : new List<object>();

        /// <summary>
        ///     Raised after the edit value changed.
        /// </summary>
        public event EditValueChangedEventHandler EditValueChanged;

        private bool IsChecked => StyleSettings is CheckedComboBoxStyleSettings;

        /// <inheritdoc />
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (_syncing)
            {
                return;
            }

            _syncing = true;
            if (IsChecked)
            {
                if (SelectedItem != null)
                {
                    var item = SelectedItem;
                    if (!_checked.Remove(item))
                    {
                        _checked.Add(item);
                    }

                    SelectedIndex = -1;
                    EditValue = _checked.Select(x => EditValueSupport.ValueOf(x, ValueMember)).ToList();
                }
            }
            else
            {
                EditValue = EditValueSupport.ValueOf(SelectedItem, ValueMember);
            }

            _syncing = false;
        }

        private void OnEditValueChanged(object oldValue, object newValue)
        {
            if (!_syncing)
            {
                _syncing = true;
                if (IsChecked)
                {
                    _checked.Clear();
                    foreach (var value in newValue as IEnumerable ?? Array.Empty<object>())
                    {
                        var item = EditValueSupport.ItemOf(ItemsSource, value, ValueMember);
                        if (item != null)
                        {
                            _checked.Add(item);
                        }
                    }
                }
                else
                {
                    SelectedItem = EditValueSupport.ItemOf(ItemsSource, newValue, ValueMember);
                }

                _syncing = false;
            }

            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(oldValue, newValue));
        }
    }

    /// <summary>
    ///     List box editor: with <see cref="CheckedListBoxEditStyleSettings"/> several items are selected and the
    ///     edit value is a <see cref="List{T}"/> of their values, else one item and its value.
    /// </summary>
    public class ListBoxEdit : ListBox
    {
        /// <summary>
        ///     The edit value.
        /// </summary>
        public static readonly DependencyProperty EditValueProperty = EditValueSupport.Register(typeof(ListBoxEdit),
            (d, o, n) => ((ListBoxEdit)d).OnEditValueChanged(o, n));

        private BaseEditStyleSettings _styleSettings;
        private string _valueMember;
        private bool _syncing;

        /// <summary>
        ///     The edited value.
        /// </summary>
        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        /// <summary>
        ///     The item property that is shown.
        /// </summary>
        public string DisplayMember
        {
            get => DisplayMemberPath;
            set => DisplayMemberPath = value;
        }

        /// <summary>
        ///     The item property that is the value.
        /// </summary>
        public string ValueMember
        {
            get => _valueMember;
            set
            {
                _valueMember = value;
                SelectedValuePath = value;
            }
        }

        /// <summary>
        ///     The style: checked (several items) or radio (one item).
        /// </summary>
        public BaseEditStyleSettings StyleSettings
        {
            get => _styleSettings;
            set
            {
                _styleSettings = value;
                SelectionMode = value is CheckedListBoxEditStyleSettings ? SelectionMode.Multiple : SelectionMode.Single;
                ApplyEditValue(EditValue);
            }
        }

        /// <summary>
        ///     The selected items.
        /// </summary>
        public new List<object> SelectedItems => base.SelectedItems.Cast<object>().ToList();

        /// <summary>
        ///     Raised after the edit value changed.
        /// </summary>
        public event EditValueChangedEventHandler EditValueChanged;

        /// <inheritdoc />
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (_syncing)
            {
                return;
            }

            _syncing = true;
            EditValue = SelectionMode == SelectionMode.Single
                ? EditValueSupport.ValueOf(SelectedItem, ValueMember)
                : SelectedItems.Select(x => EditValueSupport.ValueOf(x, ValueMember)).ToList();
            _syncing = false;
        }

        /// <inheritdoc />
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            ApplyEditValue(EditValue);
        }

        private void OnEditValueChanged(object oldValue, object newValue)
        {
            ApplyEditValue(newValue);
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(oldValue, newValue));
        }

        private void ApplyEditValue(object value)
        {
            if (_syncing)
            {
                return;
            }

            _syncing = true;
            if (SelectionMode == SelectionMode.Single)
            {
                SelectedItem = EditValueSupport.ItemOf(ItemsSource, value, ValueMember);
            }
            else
            {
                base.SelectedItems.Clear();
                foreach (var item in (value as IEnumerable ?? Array.Empty<object>()).Cast<object>()
                         .Select(x => EditValueSupport.ItemOf(ItemsSource, x, ValueMember)).Where(x => x != null))
                {
                    base.SelectedItems.Add(item);
                }
            }

            _syncing = false;
        }
    }

    /// <summary>
    ///     Date editor: a WPF date picker whose selected date is the edit value.
    /// </summary>
    public class DateEdit : DatePicker
    {
        /// <summary>
        ///     The edit value.
        /// </summary>
        public static readonly DependencyProperty EditValueProperty = EditValueSupport.Register(typeof(DateEdit),
            (d, o, n) => ((DateEdit)d).OnEditValueChanged(o, n));

        private bool _syncing;

        /// <summary>
        ///     The edited value (a <see cref="System.DateTime"/> or null).
        /// </summary>
        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        /// <summary>
        ///     The edited date; <see cref="System.DateTime.MinValue"/> when empty.
        /// </summary>
        public DateTime DateTime
        {
            get => EditValue as DateTime? ?? DateTime.MinValue;
            set => EditValue = value;
        }

        /// <summary>
        ///     The edit mask (a standard date/time format string).
        /// </summary>
        public string Mask { get; set; }

        /// <summary>
        ///     Whether the mask is also the display format.
        /// </summary>
        public bool MaskUseAsDisplayFormat { get; set; }

        /// <summary>
        ///     The drop-down style.
        /// </summary>
        public BaseEditStyleSettings StyleSettings { get; set; }


        /// <summary>
        ///     Raised after the edit value changed.
        /// </summary>
        public event EditValueChangedEventHandler EditValueChanged;

        /// <inheritdoc />
        protected override void OnSelectedDateChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDateChanged(e);
            if (!_syncing)
            {
                _syncing = true;
                // The picker chooses a day; the time of the previous value is kept.
                var old = EditValue as DateTime?;
                EditValue = SelectedDate.HasValue && old.HasValue ? SelectedDate.Value.Date + old.Value.TimeOfDay : SelectedDate;
                _syncing = false;
            }
        }

        private void OnEditValueChanged(object oldValue, object newValue)
        {
            if (!_syncing)
            {
                _syncing = true;
                SelectedDate = newValue as DateTime?;
                _syncing = false;
            }

            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(oldValue, newValue));
        }
    }
}

