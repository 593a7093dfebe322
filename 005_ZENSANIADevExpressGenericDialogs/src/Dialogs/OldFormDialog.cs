/*
 * Keeps a keyed collection of form element models and turns it into a DevExpress dialog whose
 * editors write the user's input back into those same models. Each Add* method creates a model
 * with a default width of 100, stores it under a key, calls GenerateDialog and returns the stored
 * instance. GenerateDialog replaces the previous dialog and control map with new ones: a header
 * row first, then one grid row per element with a label and an editor. Callers should take Dialog
 * only after their last Add* call. After the dialog closes, they read results from the returned
 * models, which the controls' event handlers update.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using ZENSANIA.DevExpressGenericDialogs.Interface;
using ZENSANIA.DevExpressGenericDialogs.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Label = System.Windows.Controls.Label;
using TextBox = System.Windows.Controls.TextBox;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs
{
    /// <summary>
    /// Builds a DXDialog with a two-column grid, labels on the left and editors on the right. The
    /// layout is built in the constructor and rebuilt after each Add* call, so added elements
    /// reach the dialog.
    /// </summary>
    public class OldFormDialog
    {
        /// <summary>
        /// Optional fixed height in device-independent units; null leaves the height to
        /// SizeToContent. It is read on every rebuild.
        /// </summary>
        private double? _height;
        /// <summary>
        /// Optional fixed width; null leaves the width to SizeToContent. It is read on every
        /// rebuild.
        /// </summary>
        private double? _width;

        /// <summary>
        /// A new DXDialog replaces this on every rebuild, so a reference taken before a later Add*
        /// call points to a window without the newer elements.
        /// </summary>
        public DXDialog Dialog { get; private set; }

        /// <summary>
        /// The key order is the row order, and the event handlers write values into the entries
        /// found here by key. A dictionary assigned through this setter shows only at the next
        /// rebuild.
        /// </summary>
        public Dictionary<string, IDialogFormElement> DialogFormElements { get; set; }

        /// <summary>
        /// Maps each element key to the control built for it. It is recreated with every dialog, so
        /// it holds only the controls of the current Dialog. A model whose type matches no branch
        /// gets no entry.
        /// </summary>
        public Dictionary<string, object> DialogFormUiElements { get; set; }

        /// <summary>
        /// Read only when the dialog is built, so a change shows after the next Add* call.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Shown in a full-width first row when it has non-whitespace text; otherwise that row
        /// becomes a 10-pixel spacer.
        /// </summary>
        public string Message { get; set; }

        public OldFormDialog(
            string title,
            string message,
            Dictionary<string, IDialogFormElement> dialogFormElements = null,
            double? width = null,
            double? height = null)
        {
            // A null argument gets an empty dictionary so the Add* methods have somewhere to add.
            // A dictionary passed in is stored as is, so the caller's instance receives the added
            // elements and the written-back values.
            DialogFormElements = dialogFormElements ?? new Dictionary<string, IDialogFormElement>();

            Title = title;
            Message = message;
            _height = height;
            _width = width;

            // Builds the layout from the elements passed in here; each Add* call rebuilds it.
            GenerateDialog();
        }

        public TextBoxFormElement AddTextbox(
            string description,
            string text,
            string hint = null,
            int? height = null,
            int? width = null,
            bool? multiline = null,
            string elementName = null)
        {
            // The key defaults to the description with spaces removed, e.g. "User Name" becomes
            // "UserName". A null description with no elementName throws NullReferenceException
            // here.
            var name = elementName ?? description.Replace(" ", string.Empty);
            var newElement = new TextBoxFormElement
            {
                ElementDescription = description,
                ElementHeight = height,
                ElementHint = hint,
                ElementWidth = width ?? 100,
                Multiline = multiline ?? false,
                Text = text,
            };

            // Dictionary.Add throws ArgumentException when the key already exists. For example,
            // two text boxes both described as "Name" collide unless one gets an elementName.
            DialogFormElements.Add(name, newElement);

            GenerateDialog();
            // Returns the instance just stored. The dialog's handlers update this same object, so
            // the caller reads the user's input from it.
            return (TextBoxFormElement)DialogFormElements[name];
        }

        public CheckBoxFormElement AddCheckbox(
            string description,
            bool isChecked = false,
            string hint = null,
            int? width = null,
            string elementName = null)
        {
            // Same key rule and duplicate-key behaviour as AddTextbox.
            var name = elementName ?? description.Replace(" ", string.Empty);
            var newElement = new CheckBoxFormElement
            {
                ElementDescription = description,
                ElementHint = hint,
                ElementWidth = width ?? 100,
                Checked = isChecked
            };

            DialogFormElements.Add(name, newElement);

            GenerateDialog();
            // The returned model receives the check state the handler copies back.
            return (CheckBoxFormElement)DialogFormElements[name];
        }

        public CheckListBoxFormElement AddCheckListBox(
            string description,
            List<object> itemSource,
            List<object> selectedItems = null,
            string hint = null,
            int? width = null,
            string elementName = null,
            string displayMember = null,
            string valueMember = null)
        {
            // selectedItems may stay null; it is passed to the control's EditValue as the initial
            // selection.
            var name = elementName ?? description.Replace(" ", string.Empty);
            var newElement = new CheckListBoxFormElement
            {
                ElementDescription = description,
                ElementHint = hint,
                ElementWidth = width ?? 100,
                DisplayMember = displayMember,
                ItemSource = itemSource,
                SelectedItems = selectedItems,
                ValueMember = valueMember,
            };

            DialogFormElements.Add(name, newElement);

            GenerateDialog();
            return (CheckListBoxFormElement)DialogFormElements[name];
        }

        public PasswordFormElement AddPasswordBox(
            string description,
            string password,
            string hint = null,
            int? width = null,
            string elementName = null)
        {
            // Same key rule and duplicate-key behaviour as AddTextbox; the password string seeds
            // the PasswordBox.
            var name = elementName ?? description.Replace(" ", string.Empty);
            var newElement = new PasswordFormElement
            {
                ElementDescription = description,
                ElementHint = hint,
                ElementWidth = width ?? 100,
                Password = password,
            };

            DialogFormElements.Add(name, newElement);

            GenerateDialog();
            return (PasswordFormElement)DialogFormElements[name];
        }

        public ComboboxFormElement AddCombobox(
            string description,
            List<object> itemSource,
            object selectedItem = null,
            string hint = null,
            int? width = null,
            bool enableClearValue = false,
            string elementName = null,
            string displayMember = null,
            string valueMember = null)
        {
            // enableClearValue adds a button that lets the user clear the selection back to null.
            var name = elementName ?? description.Replace(" ", string.Empty);
            var newElement = new ComboboxFormElement
            {
                ElementDescription = description,
                ElementHint = hint,
                ElementWidth = width ?? 100,
                EnableClearValue = enableClearValue,
                DisplayMember = displayMember,
                ItemSource = itemSource,
                SelectedItem = selectedItem,
                ValueMember = valueMember
            };

            DialogFormElements.Add(name, newElement);

            GenerateDialog();
            // Returns the stored model, whose SelectedItem is updated from the control's
            // EditValue.
            return (ComboboxFormElement)DialogFormElements[name];
        }

        public RadioGroupFormElement AddRadioGroup(
            string description,
            List<object> itemSource,
            object selectedItem = null,
            string hint = null,
            int? width = null,
            string elementName = null,
            string displayMember = null,
            string valueMember = null)
        {
            var name = elementName ?? description.Replace(" ", string.Empty);
            // Same model shape as the combobox, but it is rendered as a single-choice radio list.
            var newElement = new RadioGroupFormElement
            {
                ElementDescription = description,
                ElementHint = hint,
                ElementWidth = width ?? 100,
                DisplayMember = displayMember,
                ItemSource = itemSource,
                SelectedItem = selectedItem,
                ValueMember = valueMember,
            };

            DialogFormElements.Add(name, newElement);

            GenerateDialog();
            return (RadioGroupFormElement)DialogFormElements[name];
        }

        public DatepickerFormElement AddDatePicker(string description, DatePickerType type, DateTime? dateTime, string hint = null, int? width = null, string elementName = null)
        {
            var name = elementName ?? description.Replace(" ", string.Empty);
            // The picker type goes to the constructor. A value outside Date, Time and DateTime
            // makes GenerateDialog throw ArgumentOutOfRangeException, which surfaces from this
            // call.
            var newElement = new DatepickerFormElement(type)
            {
                ElementDescription = description,
                ElementHint = hint,
                ElementWidth = width ?? 100,
                DateTime = dateTime
            };

            DialogFormElements.Add(name, newElement);

            GenerateDialog();
            return (DatepickerFormElement)DialogFormElements[name];
        }

        private void GenerateDialog()
        {
            // Starting with an empty map means keys from a previous build cannot cause
            // duplicate-key exceptions in the Add calls below.
            DialogFormUiElements = new Dictionary<string, object>();

            var rowHeader = 0;

            // DialogButtons.None gives the window no standard buttons.
            Dialog = new DXDialog(Title, DialogButtons.None)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowIcon = true,
                SizeToContent = SizeToContent.WidthAndHeight
            };

            // Dynamic height and width
            if (_height.HasValue)
            {
                Dialog.Height = _height.Value;
            }
            if(_width.HasValue)
            {
                Dialog.Width = _width.Value;
            }

            // Column 0 sizes to the widest label, and column 1 takes the remaining width for the
            // editors.
            var content = new Grid();
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });


            // If message is set, add new label
            if (!string.IsNullOrWhiteSpace(Message))
            {
                content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var dialogFormLabel = new Label
                {
                    Content = Message,
                    Margin = new Thickness(5, 5, 5, 5),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    VerticalContentAlignment = VerticalAlignment.Center,
                };
                Grid.SetRow(dialogFormLabel, 0);
                Grid.SetColumn(dialogFormLabel, 0);
                // Spanning both columns keeps a long message from widening the label column.
                Grid.SetColumnSpan(dialogFormLabel, 2);

                content.Children.Add(dialogFormLabel);

                rowHeader = 1;
            }
            else
            {
                // Without a message, a fixed 10-pixel row keeps the same offset, so elements
                // always start at row 1.
                content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Pixel) });
                rowHeader = 1;
            }

            // Dynamic row generation
            for (int i = 0; i < DialogFormElements.Count; i++)
            {
                // One auto-height row per element. For example, 3 elements plus the header row
                // give 4 rows, indices 0 to 3.
                content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            // Get values for width from elements or default
            var elementWidthMax = DialogFormElements.Max(x => x.Value.ElementWidth);
            if (!elementWidthMax.HasValue || elementWidthMax == 0)
            {
                elementWidthMax = 100;
            }

            var width = Convert.ToDouble(elementWidthMax == 0 ? 150 : elementWidthMax);

            // Form generation
            for (int i = rowHeader; i < DialogFormElements.Count + rowHeader; i++)
            {
                // Loop index i is the grid row and i - rowHeader is the position in the
                // dictionary, so with rowHeader 1, row 1 shows the first entry. ElementAt
                // enumerates from the start on each call.
                var element = DialogFormElements.ElementAt(i - rowHeader).Value;
                // Captured by each event handler below. The handler looks up the element by
                // key when it runs, not through the local variable.
                var dialogFormElementName = DialogFormElements.ElementAt(i - rowHeader).Key;

                // Falls back to the key when there is no description, and the hint becomes the
                // label's tooltip.
                var label = new Label
                {
                    Content = element.ElementDescription ?? dialogFormElementName,
                    Margin = new Thickness(5, 1, 5, 1),
                    ToolTip = element.ElementHint,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    VerticalContentAlignment = VerticalAlignment.Center
                };
                Grid.SetRow(label, i);
                Grid.SetColumn(label, 0);
                // After the label, the branches below add an editor only when the model's runtime
                // type equals one of the listed types exactly. A subclass of a model type gets a
                // label but no editor and no DialogFormUiElements entry.
                content.Children.Add(label);

                // Create correct control type based on Model object
                if (element.GetType() == typeof(TextBoxFormElement))
                {
                    var elementTextBox = (TextBoxFormElement)element;

                    var textbox = new TextBox
                    {
                        Text = elementTextBox.Text,
                        Margin = new Thickness(5, 1, 5, 1),
                        Width = width,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        VerticalContentAlignment = VerticalAlignment.Center,
                        AcceptsReturn = elementTextBox.Multiline,
                    };

                    // A set height makes a fixed-size box with text at the top and a scroll bar
                    // that appears when content overflows.
                    if (elementTextBox.ElementHeight != null)
                    {
                        textbox.Height = elementTextBox.ElementHeight.Value;
                        textbox.VerticalContentAlignment = VerticalAlignment.Top;
                        textbox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                    }

                    // The value is written back on every text change, so the last edit is stored
                    // even if the dialog closes while this box still has focus.
                    textbox.TextChanged += (sender, args) =>
                    {
                        ((TextBoxFormElement)DialogFormElements[dialogFormElementName]).Text = ((TextBox)sender).Text;
                    };

                    Grid.SetRow(textbox, i);
                    Grid.SetColumn(textbox, 1);

                    content.Children.Add(textbox);
                    DialogFormUiElements.Add(dialogFormElementName, textbox);
                }

                if (element.GetType() == typeof(DatepickerFormElement))
                {
                    var elementDatepicker = (DatepickerFormElement)element;
                    // With MaskUseAsDisplayFormat set, the mask chosen below also formats the
                    // displayed value.
                    var datepicker = new DateEdit
                    {
                        Margin = new Thickness(5, 1, 5, 1),
                        MaskUseAsDisplayFormat = true,
                        Width = width,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        VerticalContentAlignment = VerticalAlignment.Center,
                        StyleSettings = new DateEditCalendarStyleSettings()
                    };

                    // With no initial date, the editor keeps its own default value.
                    if (elementDatepicker.DateTime != null)
                    {
                        datepicker.DateTime = elementDatepicker.DateTime.Value;
                    }

                    // The masks are standard .NET format strings: "d" short date, "T" long time,
                    // "g" short date with short time. Time also replaces the calendar popup with
                    // picker-style settings.
                    switch (elementDatepicker.DatePickerType)
                    {
                        case DatePickerType.Date:
                            datepicker.Mask = "d";
                            break;
                        case DatePickerType.Time:
                            datepicker.Mask = "T"; // Long Time
                            datepicker.StyleSettings = new DateEditPickerStyleSettings(); // change view style
                            break;
                        case DatePickerType.DateTime:
                            datepicker.Mask = "g"; // general
                            break;
                        default:
                            // Thrown inside GenerateDialog, so it surfaces from the constructor or
                            // from the Add* call that triggered the rebuild.
                            throw new ArgumentOutOfRangeException();
                    }

                    // This editor and the remaining ones copy their value to the model only when
                    // they lose focus, unlike the text box, which copies on every change.
                    datepicker.LostFocus += (sender, args) =>
                    {
                        ((DatepickerFormElement)DialogFormElements[dialogFormElementName]).DateTime = ((DateEdit)sender).DateTime;
                    };

                    Grid.SetRow(datepicker, i);
                    Grid.SetColumn(datepicker, 1);

                    content.Children.Add(datepicker);
                    DialogFormUiElements.Add(dialogFormElementName, datepicker);
                }

                if (element.GetType() == typeof(PasswordFormElement))
                {
                    var elementPassword = (PasswordFormElement)element;
                    var password = new PasswordBox
                    {
                        Password = elementPassword.Password,
                        Margin = new Thickness(5, 1, 5, 1),
                        Width = width,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        VerticalContentAlignment = VerticalAlignment.Center
                    };

                    // Copies the typed password into the model when the box loses focus.
                    password.LostFocus += (sender, args) =>
                    {
                        ((PasswordFormElement)DialogFormElements[dialogFormElementName]).Password = ((PasswordBox)sender).Password;
                    };

                    Grid.SetRow(password, i);
                    Grid.SetColumn(password, 1);

                    content.Children.Add(password);
                    DialogFormUiElements.Add(dialogFormElementName, password);
                }

                if (element.GetType() == typeof(CheckBoxFormElement))
                {
                    var elementCheckbox = (CheckBoxFormElement)element;
                    var checkbox = new CheckBox
                    {
                        IsChecked = elementCheckbox.Checked,
                        Margin = new Thickness(5, 1, 5, 1),
                        Width = width,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        VerticalContentAlignment = VerticalAlignment.Center
                    };

                    // IsChecked is copied as is, which includes null for an indeterminate state.
                    checkbox.LostFocus += (sender, args) =>
                    {
                        ((CheckBoxFormElement)DialogFormElements[dialogFormElementName]).Checked = ((CheckBox)sender).IsChecked;
                    };

                    Grid.SetRow(checkbox, i);
                    Grid.SetColumn(checkbox, 1);

                    content.Children.Add(checkbox);
                    DialogFormUiElements.Add(dialogFormElementName, checkbox);
                }

                if (element.GetType() == typeof(ComboboxFormElement))
                {
                    var elementCombobox = (ComboboxFormElement)element;
                    // Text entry is disabled, so the user can only pick from ItemSource. The
                    // model's SelectedItem is the initial EditValue.
                    var combobox = new ComboBoxEdit
                    {
                        ItemsSource = elementCombobox.ItemSource,
                        DisplayMember = elementCombobox.DisplayMember,
                        ValueMember = elementCombobox.ValueMember,
                        EditValue = elementCombobox.SelectedItem,
                        Margin = new Thickness(5, 1, 5, 1),
                        IsTextEditable = false,
                        Width = width,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        VerticalContentAlignment = VerticalAlignment.Center,
                    };

                    if (elementCombobox.EnableClearValue)
                    {
                        combobox.NullValueButtonPlacement = EditorPlacement.EditBox;
                    }

                    // Stores whatever EditValue holds, which with a ValueMember set is that
                    // member's value rather than the item.
                    combobox.LostFocus += (sender, args) =>
                    {
                        ((ComboboxFormElement)DialogFormElements[dialogFormElementName]).SelectedItem = ((ComboBoxEdit)sender).EditValue;
                    };

                    Grid.SetRow(combobox, i);
                    Grid.SetColumn(combobox, 1);

                    content.Children.Add(combobox);
                    DialogFormUiElements.Add(dialogFormElementName, combobox);
                }

                if (element.GetType() == typeof(RadioGroupFormElement))
                {
                    var elementRadioGroup = (RadioGroupFormElement)element;
                    // A ListBoxEdit with radio style settings gives a single-choice list.
                    var radioGroup = new ListBoxEdit
                    {
                        ItemsSource = elementRadioGroup.ItemSource,
                        DisplayMember = elementRadioGroup.DisplayMember,
                        ValueMember = elementRadioGroup.ValueMember,
                        EditValue = elementRadioGroup.SelectedItem,
                        Margin = new Thickness(5, 1, 5, 1),
                        Width = width,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        VerticalContentAlignment = VerticalAlignment.Center,
                        StyleSettings = new RadioListBoxEditStyleSettings()
                    };

                    radioGroup.LostFocus += (sender, args) =>
                    {
                        ((RadioGroupFormElement)DialogFormElements[dialogFormElementName]).SelectedItem = ((ListBoxEdit)sender).EditValue;
                    };

                    Grid.SetRow(radioGroup, i);
                    Grid.SetColumn(radioGroup, 1);

                    content.Children.Add(radioGroup);
                    DialogFormUiElements.Add(dialogFormElementName, radioGroup);
                }

                if (element.GetType() == typeof(CheckListBoxFormElement))
                {
                    var elementCheckListBox = (CheckListBoxFormElement)element;
                    // The same control class as the radio group, with check-box styling for
                    // several choices. The initial selection is passed through EditValue.
                    var checkListBox = new ListBoxEdit
                    {
                        ItemsSource = elementCheckListBox.ItemSource,
                        DisplayMember = elementCheckListBox.DisplayMember,
                        ValueMember = elementCheckListBox.ValueMember,
                        EditValue = elementCheckListBox.SelectedItems,
                        Margin = new Thickness(5, 1, 5, 1),
                        Width = width,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Center,
                        VerticalContentAlignment = VerticalAlignment.Center,
                        StyleSettings = new CheckedListBoxEditStyleSettings()
                    };

                    // Reads SelectedItems rather than EditValue and copies them into a new list,
                    // so the model holds the selection as it stood when focus left.
                    checkListBox.LostFocus += (sender, args) =>
                    {
                        ((CheckListBoxFormElement)DialogFormElements[dialogFormElementName]).SelectedItems = ((ListBoxEdit)sender).SelectedItems.ToList();
                    };

                    Grid.SetRow(checkListBox, i);
                    Grid.SetColumn(checkListBox, 1);

                    content.Children.Add(checkListBox);
                    DialogFormUiElements.Add(dialogFormElementName, checkListBox);
                }
            }

            // The grid becomes the window content only after every row has been added.
            Dialog.Content = content;
        }
    }
}
