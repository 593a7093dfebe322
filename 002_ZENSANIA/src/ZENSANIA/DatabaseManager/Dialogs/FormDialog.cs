/*
 * Builds a modal form window from a list of form elements. The Add methods create elements,
 * register them in DialogFormElements and return them so callers can read values afterwards.
 * ShowDialog turns the list into a labelled two-column grid under an optional message, with a
 * footer of buttons. The layout is built only when ShowDialog runs, so every element added before
 * that call appears. Footer buttons route through TryClose, which lets OkButtonClick subscribers
 * stop affirmative buttons from closing the window and records which button closed it for
 * ShowDialog to return.
 */
using ZENSANIA.DatabaseManager.Dialogs.Enum;
using ZENSANIA.DatabaseManager.Dialogs.Interface;
using ZENSANIA.DatabaseManager.Dialogs.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wpf.Ui.Controls;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;
using TextBlock = System.Windows.Controls.TextBlock;

namespace ZENSANIA.DatabaseManager.Dialogs
{
    public class FormDialog : FluentWindow
    {
        private const double DefaultDialogWidth = 500d;

        /// <summary>
        /// Holds the button that closed the window; it stays at its default, MessageBoxResult.None,
        /// when the window is closed any other way, such as from the title bar.
        /// </summary>
        private MessageBoxResult _result;

        /// <summary>
        /// Raised before OK or Yes closes the window; a handler that sets Cancel keeps the dialog
        /// open, for example to reject invalid input.
        /// </summary>
        public event EventHandler<System.ComponentModel.CancelEventArgs> OkButtonClick;

        public FormDialog(string dialogTitle, string? message = null, List<IDialogFormElement>? dialogFormElements = null, int? elementsWidth = null, double? overwriteHeight = null, double? overwriteWidth = null, Window owner = null)
        {
            Message = message;
            ElementsWidth = elementsWidth;
            OverwriteHeight = overwriteHeight;
            OverwriteWidth = overwriteWidth;

            // A null list is replaced by an empty one so the Add methods can always append to it.
            DialogFormElements = dialogFormElements ?? new List<IDialogFormElement>();

            Title = dialogTitle;
            LabelHorizontalAlignment = TextAlignment.Left;
            // Content sizing is the default; OverwriteHeight later switches it to Manual.
            SizeToContent = SizeToContent.WidthAndHeight;
            ApplyOwner(owner);
        }

        /// <summary>
        /// Zero or less, the default, lets the label column size to its content; see
        /// BuildElementsGrid.
        /// </summary>
        public double DescriptionWidth { get; set; }
        public List<IDialogFormElement> DialogFormElements { get; set; }
        public int? ElementsWidth { get; }
        public TextAlignment LabelHorizontalAlignment { get; set; }
        public string? Message { get; }
        public double? OverwriteHeight { get; set; }
        public double? OverwriteWidth { get; set; }

        public CheckBoxFormElement AddCheckbox(string description, bool isChecked = false, string hint = null, int? width = null, bool isFlowBreak = false)
        {
            // Width falls back from the argument to ElementsWidth to 200: with width null and
            // ElementsWidth 300 the element gets 300, and with both null it gets 200. The other
            // Add methods use the same chain.
            var formElement = new CheckBoxFormElement
            {
                ElementDescription = description,
                ElementWidth = width ?? ElementsWidth ?? 200,
                ElementHint = hint,
                Checked = isChecked,
                IsFlowBreak = isFlowBreak
            };

            DialogFormElements.Add(formElement);
            return formElement;
        }

        public ComboboxFormElement AddCombobox(string description, List<object> itemSource, object selectedItem = null, string hint = null, int? width = null, bool enableClearValue = false, bool isFlowBreak = false, string? displayMember = null, string? valueMember = null)
        {
            var formElement = new ComboboxFormElement
            {
                ElementDescription = description,
                ElementWidth = width ?? ElementsWidth ?? 200,
                ElementHint = hint,
                EnableClearValue = enableClearValue,
                DisplayMember = displayMember,
                ItemSource = itemSource,
                SelectedItem = selectedItem,
                ValueMember = valueMember,
                IsFlowBreak = isFlowBreak
            };

            DialogFormElements.Add(formElement);
            return formElement;
        }

        public ComboboxFormElement AddEnumCombobox<T>(string description, object selectedItem = null, string hint = null, int? width = null, bool enableClearValue = false, bool isFlowBreak = false) where T : struct, System.Enum
        {
            // Enum.GetValues lists aliased names that share a value more than once; Distinct keeps
            // one entry per value, and each value is boxed so the list matches the object item
            // source of the other comboboxes.
            var formElement = new ComboboxFormElement
            {
                ElementDescription = description,
                ElementWidth = width ?? ElementsWidth ?? 200,
                ElementHint = hint,
                EnableClearValue = enableClearValue,
                ItemSource = System.Enum.GetValues<T>().Distinct().Select(value => (object)value).ToList(),
                SelectedItem = selectedItem,
                IsFlowBreak = isFlowBreak
            };

            DialogFormElements.Add(formElement);
            return formElement;
        }

        public PasswordFormElement AddPasswordBox(string description, string? password = null, string hint = null, int? width = null, bool isFlowBreak = false)
        {
            var formElement = new PasswordFormElement
            {
                ElementDescription = description,
                ElementWidth = width ?? ElementsWidth ?? 200,
                Password = password,
                ElementHint = hint,
                IsFlowBreak = isFlowBreak
            };

            DialogFormElements.Add(formElement);
            return formElement;
        }

        public PathSelectorFormElement AddPathSelector(string description, PathSelectorType selectorType, string path = null, string hint = null, bool? pathIsTextEditable = true, int? width = null, bool isFlowBreak = false)
        {
            var formElement = new PathSelectorFormElement(selectorType)
            {
                ElementDescription = description,
                ElementWidth = width ?? ElementsWidth ?? 200,
                ElementHint = hint,
                IsFlowBreak = isFlowBreak,
                PathIsTextEditable = pathIsTextEditable,
                Path = path
            };

            DialogFormElements.Add(formElement);
            return formElement;
        }

        public RadioGroupFormElement AddRadioGroup(string description, List<object> itemSource, object selectedItem = null, string hint = null, int? width = null, bool isFlowBreak = false, string? displayMember = null, string? valueMember = null)
        {
            var formElement = new RadioGroupFormElement
            {
                ElementDescription = description,
                ElementWidth = width ?? ElementsWidth ?? 200,
                ElementHint = hint,
                DisplayMember = displayMember,
                ItemSource = itemSource,
                SelectedItem = selectedItem,
                ValueMember = valueMember,
                IsFlowBreak = isFlowBreak
            };

            DialogFormElements.Add(formElement);
            return formElement;
        }

        public TextFormElement AddText(string description, string? text = null, string hint = null, int? height = null, int? width = null, bool isFlowBreak = false)
        {
            var formElement = new TextFormElement
            {
                ElementDescription = description,
                ElementWidth = width ?? ElementsWidth ?? 200,
                Text = text,
                ElementHint = hint,
                IsFlowBreak = isFlowBreak
            };

            DialogFormElements.Add(formElement);
            return formElement;
        }

        public TextBoxFormElement AddTextbox(string description, string? text = null, string hint = null, int? height = null, int? width = null, bool? multiline = null, bool isFlowBreak = false)
        {
            // A null multiline flag becomes false, and height is passed through as the element
            // height.
            var formElement = new TextBoxFormElement
            {
                ElementDescription = description,
                ElementHeight = height,
                ElementWidth = width ?? ElementsWidth ?? 200,
                Multiline = multiline ?? false,
                ElementHint = hint,
                Text = text,
                IsFlowBreak = isFlowBreak
            };

            DialogFormElements.Add(formElement);
            return formElement;
        }

        /// <summary>
        /// Always shows OK only and reports true just when OK closed the window; closing any other
        /// way returns false, never null.
        /// </summary>
        public bool? ShowDialog()
        {
            BuildLayout(MessageBoxButton.OK);
            base.ShowDialog();
            return _result == MessageBoxResult.OK;
        }

        /// <summary>
        /// Returns the recorded button, or MessageBoxResult.None when the window was closed without
        /// one.
        /// </summary>
        public MessageBoxResult ShowDialog(MessageBoxButton buttons)
        {
            BuildLayout(buttons);
            base.ShowDialog();
            return _result;
        }

        private void ApplyOwner(Window? owner)
        {
            // ResolveOwner may substitute the application's main window, so a dialog created
            // without an owner still centres on the main window when one exists.
            var resolvedOwner = ResolveOwner(owner);
            if (resolvedOwner != null)
            {
                Owner = resolvedOwner;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        private void BuildLayout(MessageBoxButton buttons)
        {
            // Width is always set explicitly, 500 unless OverwriteWidth is given.
            Width = OverwriteWidth ?? DefaultDialogWidth;

            if (OverwriteHeight.HasValue)
            {
                // Switching to Manual stops the window from growing with its content so the fixed
                // height holds.
                SizeToContent = SizeToContent.Manual;
                Height = OverwriteHeight.Value;
            }

            var contentStack = new StackPanel();
            if (!string.IsNullOrWhiteSpace(Message))
            {
                contentStack.Children.Add(new TextBlock
                {
                    Text = Message,
                    TextWrapping = TextWrapping.Wrap,
                    Margin = new Thickness(0, 0, 0, 16)
                });
            }

            // The elements grid follows the message, which gets a bottom margin to separate them;
            // an empty or whitespace message adds nothing.
            contentStack.Children.Add(BuildElementsGrid());
            // Only a fixed height makes the chrome constrain the content to the window height;
            // otherwise the window grows to fit.
            var constrainHeightToParent = SizeToContent == SizeToContent.Manual;

            Content = DialogChromeBuilder.BuildWindowContent(
                Title,
                contentStack,
                BuildFooter(buttons),
                constrainHeightToParent);

            // Focus goes to the first element that is not a TextFormElement; with no such element
            // nothing is focused.
            DialogFormElements
                .FirstOrDefault(element => element is not TextFormElement)
                ?.Focus();
        }

        private Grid BuildElementsGrid()
        {
            var grid = new Grid();
            // The label column uses DescriptionWidth when it is positive and sizes to the widest
            // label otherwise; the control column takes the remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = DescriptionWidth > 0 ? new GridLength(DescriptionWidth) : GridLength.Auto
            });
            grid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star)
            });

            var rowIndex = 0;

            foreach (var element in DialogFormElements)
            {
                // Each element gets its own auto-height row, so rows follow the list order.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var control = element.GetControl();

                control.Margin = new Thickness(0, 4, 0, 4);
                // The hint becomes the control's tooltip only when it is non-empty.
                if (!string.IsNullOrEmpty(element.ElementHint))
                {
                    control.ToolTip = element.ElementHint;
                }

                // An element without a description has no label and its control spans both
                // columns.
                if (string.IsNullOrEmpty(element.ElementDescription))
                {
                    Grid.SetColumn(control, 0);
                    Grid.SetColumnSpan(control, 2);
                    Grid.SetRow(control, rowIndex);
                    grid.Children.Add(control);
                }
                else
                {
                    // Labels use LabelHorizontalAlignment, left by default, and are centred
                    // vertically against their control.
                    var label = new TextBlock
                    {
                        Text = element.ElementDescription,
                        TextAlignment = LabelHorizontalAlignment,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(0, 4, 8, 4)
                    };

                    Grid.SetColumn(label, 0);
                    Grid.SetRow(label, rowIndex);
                    grid.Children.Add(label);

                    Grid.SetColumn(control, 1);
                    Grid.SetRow(control, rowIndex);
                    grid.Children.Add(control);
                }

                rowIndex++;
            }

            return grid;
        }

        private StackPanel BuildFooter(MessageBoxButton buttons)
        {
            var footer = DialogChromeBuilder.CreateFooterPanel();

            switch (buttons)
            {
                case MessageBoxButton.OKCancel:
                    footer.Children.Add(DialogChromeBuilder.CreateFooterButton(
                        "OK",
                        () => TryClose(MessageBoxResult.OK, true),
                        true, false, false, 8));
                    // Cancel is not affirmative, so it closes without raising OkButtonClick.
                    footer.Children.Add(DialogChromeBuilder.CreateFooterButton(
                        "Cancel",
                        () => TryClose(MessageBoxResult.Cancel, false),
                        false, true, true, 0));
                    break;
                // YesNo and YesNoCancel share the Yes and No buttons, and Cancel is added only for
                // YesNoCancel. Yes counts as affirmative, so it also raises OkButtonClick.
                case MessageBoxButton.YesNo:
                case MessageBoxButton.YesNoCancel:
                    footer.Children.Add(DialogChromeBuilder.CreateFooterButton(
                        "Yes",
                        () => TryClose(MessageBoxResult.Yes, true),
                        true, false, false, 8));
                    footer.Children.Add(DialogChromeBuilder.CreateFooterButton(
                        "No",
                        () => TryClose(MessageBoxResult.No, false),
                        false, false, true, 8));
                    if (buttons == MessageBoxButton.YesNoCancel)
                    {
                        footer.Children.Add(DialogChromeBuilder.CreateFooterButton(
                            "Cancel",
                            () => TryClose(MessageBoxResult.Cancel, false),
                            false, true, true, 0));
                    }
                    break;
                // OK and any other button value fall back to a single OK button.
                default:
                    footer.Children.Add(DialogChromeBuilder.CreateFooterButton(
                        "OK",
                        () => TryClose(MessageBoxResult.OK, true),
                        true, false, false, 0));
                    break;
            }

            return footer;
        }

        private Window ResolveOwner(Window? owner)
        {
            // A window cannot own itself, so passing the dialog itself is treated like passing no
            // owner.
            if (owner != null && owner != this)
            {
                return owner;
            }

            // Without a usable explicit owner the application's main window is used, unless there
            // is no application, no main window, or the dialog is the main window.
            var mainWindow = Application.Current?.MainWindow;
            return mainWindow != null && mainWindow != this
                ? mainWindow
                : null;
        }

        private void TryClose(MessageBoxResult result, bool affirmative)
        {
            if (affirmative)
            {
                var args = new System.ComponentModel.CancelEventArgs();
                OkButtonClick?.Invoke(this, args);
                // A subscriber that cancelled leaves the window open and _result unchanged.
                if (args.Cancel)
                {
                    return;
                }
            }

            // The result is stored before DialogResult is set, because setting DialogResult on a
            // modally shown window closes it and ShowDialog reads _result once that returns. No
            // and Cancel give a DialogResult of false.
            _result = result;
            DialogResult = affirmative;
        }
    }
}
