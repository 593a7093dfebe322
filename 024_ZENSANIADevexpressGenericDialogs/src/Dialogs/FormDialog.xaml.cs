/*
 * Builds, sizes and shows a form dialog from a list of IDialogFormElement models. Callers pass
 * elements to the constructor or add them through the Add methods. Each Add method picks a width
 * from the given value, else ElementsWidth, else 200, and widens the element when it has no
 * description. When the window loads, the list becomes FlowLayout's ItemsSource. CalculateHeight
 * then measures the laid-out form, and the window is sized from that measurement unless
 * OverwriteHeight/OverwriteWidth are set. The window is then centred over the main window and the
 * first input element gets focus. Elements added after loading do not go through this sizing pass.
 */
using DevExpress.Xpf.Core;
using DevexpressGenericDialogsCore.Model;
using DevExpress.Xpf.LayoutControl;
using ZENSANIA.DevexpressGenericDialogsCore.Helper;
using ZENSANIA.DevexpressGenericDialogsCore.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZENSANIA.DevexpressGenericDialogsCore.Model;

namespace ZENSANIA.DevexpressGenericDialogsCore.Dialogs
{
    public partial class FormDialog
    {
        /// <summary>
        /// Groups an element width, a flow-break flag and a layout item under a Guid key.
        /// </summary>
        [Serializable]
        private class WidthElement
        {
            public Guid Id { get; set; }
            public int? ElementWidth { get; set; }
            public bool IsFlowBreak { get; set; }
            public FrameworkElement LayoutItem { get; set; }

            /// <summary>
            /// Each instance gets a fresh Guid, so two WidthElement objects with equal values are
            /// still told apart by Id.
            /// </summary>
            public WidthElement()
            {
                this.Id = Guid.NewGuid();
            }
        }

        /// <summary>
        /// Constructor with all element to render
        /// </summary>
        /// <param name="param"></param>
        /// <param name="dialogFormElements"></param>
        public FormDialog(FormDialogParameter param, List<IDialogFormElement> dialogFormElements = null )
            : this(param.DialogTitle, param.Message, dialogFormElements, param.ElementsWidth, param.OverwriteHeight, param.OverwriteWidth)
        {
            // This runs after the chained constructor, which sets the alignment to Left, so the
            // parameter's alignment replaces that default.
            LabelHorizontalAlignment = param.LabelHorizontalAlignment;
        }

        /// <summary>
        /// Constructor with all element to render
        /// </summary>
        /// <param name="dialogTitle"></param>
        /// <param name="message"></param>
        /// <param name="dialogFormElements"></param>
        /// <param name="elementsWidth"></param>
        /// <param name="overwriteHeight"></param>
        /// <param name="overwriteWidth"></param>
        public FormDialog(string dialogTitle, string message = null, List<IDialogFormElement> dialogFormElements = null, int? elementsWidth = null, double? overwriteHeight = null, double? overwriteWidth = null)
        {
            // This is the default label column width. The Add methods read it at the moment they
            // run, so changing it later does not resize elements that were already added.
            this.DescriptionWidth = 120;

            this.DialogTitle = dialogTitle;
            this.Message = message;
            this.ElementsWidth = elementsWidth;
            this.OverwriteHeight = overwriteHeight;
            this.OverwriteWidth = overwriteWidth;

            // A null list becomes an empty one, so the Add methods and the Loaded handler do not
            // meet a null list after construction.
            DialogFormElements = dialogFormElements ?? new List<IDialogFormElement>();

            // InitializeComponent creates the named XAML elements such as Description, so it must
            // run before Description.Text is assigned.
            InitializeComponent();

            Description.Text = message;

            this.Title = dialogTitle;
            this.LabelHorizontalAlignment = TextAlignment.Left;
        }

        #region Form Element

        /// <summary>
        /// Add textbox to dialog
        /// </summary>
        /// <param name="description"></param>
        /// <param name="text"></param>
        /// <param name="hint"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public TextBoxFormElement AddTextbox(string description, string text = null, string hint = null, int? height = null, int? width = null, bool? multiline = null, bool isFlowBreak = false)
        {
            // The width is resolved per element: the explicit width, else the dialog's
            // ElementsWidth, else 200. For example, a null width with ElementsWidth 250 gives 250.
            // A null multiline becomes false.
            TextBoxFormElement textBoxFormElement = new TextBoxFormElement { ElementDescription = description, ElementHeight = height, ElementHint = hint, ElementWidth = width ?? this.ElementsWidth ?? 200, Multiline = multiline ?? false, Text = text, IsFlowBreak = isFlowBreak };

            // With no description there is no label beside the element, so the element takes over
            // the label column plus a gap of 10. With the default DescriptionWidth of 120, a width
            // of 200 becomes 330. Convert.ToInt32 rounds a fractional DescriptionWidth to the
            // nearest integer, with halves going to even.
            if (description == null)
            {
                textBoxFormElement.ElementWidth += Convert.ToInt32(this.DescriptionWidth + 10);
            }

            // Elements are kept in insertion order, and FlowLayout shows them in that order once
            // it is bound. The returned model lets the caller keep a reference to the element.
            DialogFormElements.Add(textBoxFormElement);
            return textBoxFormElement;
        }

        /// <summary>
        /// Add textlabel to dialog
        /// </summary>
        /// <param name="description"></param>
        /// <param name="text"></param>
        /// <param name="hint"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <param name="font"></param>
        /// <returns></returns>
        public TextFormElement AddText(string description, string text = null, string hint = null, int? height = null, int? width = null, GenericDialogFont font = null, bool textWraping = true, bool isFlowBreak = false)
        {
            // Uses the same width fallback as AddTextbox. Wrapping stays on unless textWraping is
            // false, and the font is passed to the element exactly as given, including null.
            TextFormElement textFormElement = new TextFormElement { ElementDescription = description, ElementHeight = height, ElementHint = hint, ElementWidth = width ?? this.ElementsWidth ?? 200, TextWraping = textWraping, Text = text, Font = font, IsFlowBreak = isFlowBreak };

            if (description == null)
            {
                // Applies the same label-column widening as the other Add methods when no
                // description is given.
                textFormElement.ElementWidth += Convert.ToInt32(this.DescriptionWidth + 10);
            }

            DialogFormElements.Add(textFormElement);
            return textFormElement;
        }

        /// <summary>
        /// Add checkbox to dialog
        /// </summary>
        /// <param name="description"></param>
        /// <param name="isChecked"></param>
        /// <param name="hint"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public CheckBoxFormElement AddCheckbox(string description, bool isChecked = false, string hint = null, int? width = null, bool isFlowBreak = false)
        {
            // A checkbox takes no height argument, so ElementHeight is not set here.
            CheckBoxFormElement checkBoxFormElement = new CheckBoxFormElement { ElementDescription = description, ElementHint = hint, ElementWidth = width ?? this.ElementsWidth ?? 200, Checked = isChecked, IsFlowBreak = isFlowBreak };

            if (description == null)
            {
                checkBoxFormElement.ElementWidth += Convert.ToInt32(this.DescriptionWidth + 10);
            }

            DialogFormElements.Add(checkBoxFormElement);
            return checkBoxFormElement;
        }

        /// <summary>
        /// Add checkboxlist to dialog
        /// </summary>
        /// <param name="description"></param>
        /// <param name="itemSource"></param>
        /// <param name="selectedItems"></param>
        /// <param name="hint"></param>
        /// <param name="width"></param>
        /// <param name="displayMember"></param>
        /// <param name="valueMember"></param>
        /// <returns></returns>
        public CheckListBoxFormElement AddCheckListBox(string description, List<object> itemSource, List<object> selectedItems = null, string hint = null, int? width = null, bool isFlowBreak = false, string displayMember = null, string valueMember = null)
        {
            // Items and their preselection come from the caller's lists. displayMember and
            // valueMember are passed through exactly as given.
            CheckListBoxFormElement checkedComboboxFormElement = new CheckListBoxFormElement { ElementDescription = description, ElementHint = hint, ElementWidth = width ?? this.ElementsWidth ?? 200, DisplayMember = displayMember, ItemSource = itemSource, SelectedItems = selectedItems, ValueMember = valueMember, IsFlowBreak = isFlowBreak };

            if (description == null)
            {
                checkedComboboxFormElement.ElementWidth += Convert.ToInt32(this.DescriptionWidth + 10);
            }

            DialogFormElements.Add(checkedComboboxFormElement);
            return checkedComboboxFormElement;
        }

        /// <summary>
        /// Add passwordbox to dialog
        /// </summary>
        /// <param name="description"></param>
        /// <param name="password"></param>
        /// <param name="hint"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public PasswordFormElement AddPasswordBox(string description, string password = null, string hint = null, int? width = null, bool isFlowBreak = false)
        {
            // The initial password is handed to the element as a plain string.
            PasswordFormElement passwordFormElement = new PasswordFormElement { ElementDescription = description, ElementHint = hint, ElementWidth = width ?? this.ElementsWidth ?? 200, Password = password, IsFlowBreak = isFlowBreak };

            if (description == null)
            {
                passwordFormElement.ElementWidth += Convert.ToInt32(this.DescriptionWidth + 10);
            }

            DialogFormElements.Add(passwordFormElement);
            return passwordFormElement;
        }

        /// <summary>
        /// Add combobox to dialog
        /// </summary>
        /// <param name="description"></param>
        /// <param name="itemSource"></param>
        /// <param name="selectedItem"></param>
        /// <param name="hint"></param>
        /// <param name="width"></param>
        /// <param name="enableClearValue"></param>
        /// <param name="displayMember"></param>
        /// <param name="valueMember"></param>
        /// <returns></returns>
        public ComboboxFormElement AddCombobox(string description, List<object> itemSource, object selectedItem = null, string hint = null, int? width = null, bool enableClearValue = false, bool isFlowBreak = false, string displayMember = null, string valueMember = null)
        {
            // Takes items from the caller's list and starts with selectedItem. The clear-value
            // option is off unless enableClearValue is true.
            ComboboxFormElement comboboxFormElement = new ComboboxFormElement { ElementDescription = description, ElementHint = hint, ElementWidth = width ?? this.ElementsWidth ?? 200, EnableClearValue = enableClearValue, DisplayMember = displayMember, ItemSource = itemSource, SelectedItem = selectedItem, ValueMember = valueMember, IsFlowBreak = isFlowBreak };

            if (description == null)
            {
                comboboxFormElement.ElementWidth += Convert.ToInt32(this.DescriptionWidth + 10);
            }

            DialogFormElements.Add(comboboxFormElement);
            return comboboxFormElement;
        }

        /// <summary>
        /// Add combobox to dialog
        /// </summary>
        /// <param name="description"></param>
        /// <param name="selectedItem"></param>
        /// <param name="hint"></param>
        /// <param name="width"></param>
        /// <param name="enableClearValue"></param>
        /// <param name="displayMember"></param>
        /// <param name="valueMember"></param>
        /// <returns></returns>
        public ComboboxFormElement AddEnumCombobox<T>(string description,  object selectedItem = null, string hint = null, int? width = null, bool enableClearValue = false, bool isFlowBreak = false, string displayMember = null, string valueMember = null) where T : struct, IConvertible
        {
            // The items are the values returned by EnumHelper.GetValues<T>, each boxed to object
            // so they fit the List<object> ItemSource. Apart from the item source, the setup
            // matches AddCombobox.
            ComboboxFormElement comboboxFormElement = new ComboboxFormElement { ElementDescription = description, ElementHint = hint, ElementWidth = width ?? this.ElementsWidth ?? 200, EnableClearValue = enableClearValue, DisplayMember = displayMember, ItemSource = EnumHelper.GetValues<T>().Select(x => (object)x).ToList(), SelectedItem = selectedItem, ValueMember = valueMember, IsFlowBreak = isFlowBreak };

            if (description == null)
            {
                comboboxFormElement.ElementWidth += Convert.ToInt32(this.DescriptionWidth + 10);
            }

            DialogFormElements.Add(comboboxFormElement);
            return comboboxFormElement;
        }

        /// <summary>
        /// Add radio group to dialog
        /// </summary>
        /// <param name="description"></param>
        /// <param name="itemSource"></param>
        /// <param name="selectedItem"></param>
        /// <param name="hint"></param>
        /// <param name="width"></param>
        /// <param name="displayMember"></param>
        /// <param name="valueMember"></param>
        /// <returns></returns>
        public RadioGroupFormElement AddRadioGroup(string description, List<object> itemSource, object selectedItem = null, string hint = null, int? width = null, bool isFlowBreak = false, string displayMember = null, string valueMember = null)
        {
            // Fills the model the same way as AddCombobox, except there is no clear-value option.
            RadioGroupFormElement radioGroupFormElement = new RadioGroupFormElement { ElementDescription = description, ElementHint = hint, ElementWidth = width ?? this.ElementsWidth ?? 200, DisplayMember = displayMember, ItemSource = itemSource, SelectedItem = selectedItem, ValueMember = valueMember, IsFlowBreak = isFlowBreak };

            if (description == null)
            {
                radioGroupFormElement.ElementWidth += Convert.ToInt32(this.DescriptionWidth + 10);
            }

            DialogFormElements.Add(radioGroupFormElement);
            return radioGroupFormElement;
        }

        /// <summary>
        /// Add datetime to dialog
        /// </summary>
        /// <param name="description"></param>
        /// <param name="type"></param>
        /// <param name="dateTime"></param>
        /// <param name="hint"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public DatepickerFormElement AddDatePicker(string description, DatePickerType type, DateTime? dateTime, string hint = null, int? width = null, bool isFlowBreak = false)
        {
            // The picker type goes to the element's constructor rather than to an initializer
            // property. dateTime has no default, so callers must pass it explicitly, even when it
            // is null.
            DatepickerFormElement datepickerFormElement = new DatepickerFormElement(type) { ElementDescription = description, ElementHint = hint, ElementWidth = width ?? this.ElementsWidth ?? 200, DateTime = dateTime, IsFlowBreak = isFlowBreak };

            if (description == null)
            {
                datepickerFormElement.ElementWidth += Convert.ToInt32(this.DescriptionWidth + 10);
            }

            DialogFormElements.Add(datepickerFormElement);
            return datepickerFormElement;
        }

        /// <summary>
        /// Add empty element to dialog
        /// </summary>
        public void AddEmptyElement(bool isFlowBreak = false)
        {
            // Empty and header elements carry no description or width, so they skip the widening
            // step and return nothing. The Loaded handler also skips them when it chooses which
            // element to focus.
            EmptyFormElement emptyFormElement = new EmptyFormElement { IsFlowBreak = isFlowBreak };
            DialogFormElements.Add(emptyFormElement);
        }

        /// <summary>
        /// Add header to dialog
        /// </summary>
        /// <param name="headerText"></param>
        /// <param name="isFlowBreak"></param>
        public void AddHeaderFormElement(string headerText, bool isFlowBreak = false)
        {
            HeaderFormElement headerFormElement = new HeaderFormElement { Header = headerText, IsFlowBreak = isFlowBreak };
            DialogFormElements.Add(headerFormElement);
        }

        /// <summary>
        /// Add path selector to dialog
        /// </summary>
        /// <param name="description"></param>
        /// <param name="selectorType"></param>
        /// <param name="path"></param>
        /// <param name="hint"></param>
        /// <param name="pathIsTextEditable"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public PathSelectorFormElement AddPathSelector(string description, PathSelectorType selectorType, string path = null, string hint = null, bool? pathIsTextEditable = true, int? width = null, bool isFlowBreak = false)
        {
            // The selector type is fixed at construction. pathIsTextEditable is nullable and
            // defaults to true.
            PathSelectorFormElement pathSelectorFormElement = new PathSelectorFormElement(selectorType) { ElementDescription = description, ElementHint = hint, ElementWidth = width ?? this.ElementsWidth ?? 200, IsFlowBreak = isFlowBreak, PathIsTextEditable = pathIsTextEditable, Path = path };

            if (description == null)
            {
                pathSelectorFormElement.ElementWidth += Convert.ToInt32(this.DescriptionWidth + 10);
            }

            DialogFormElements.Add(pathSelectorFormElement);
            return pathSelectorFormElement;
        }

        /// <summary>
        /// Add button to dialog
        /// </summary>
        /// <param name="description"></param>
        /// <param name="buttonText"></param>
        /// <param name="hint"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public ButtonFormElement AddButton(string description, string buttonText, string hint = null, int? width = null, bool isFlowBreak = false)
        {
            // The button caption is separate from the description. The description only decides
            // whether the label column is taken over.
            ButtonFormElement buttonFormElement = new ButtonFormElement { ElementDescription = description, ElementHint = hint, ElementWidth = width ?? this.ElementsWidth ?? 200, IsFlowBreak = isFlowBreak, ButtonText = buttonText};

            if (description == null)
            {
                buttonFormElement.ElementWidth += Convert.ToInt32(this.DescriptionWidth + 10);
            }

            DialogFormElements.Add(buttonFormElement);
            return buttonFormElement;
        }

        #endregion Form Element


        #region Form Helper


        #region Properties

        /// <summary>
        /// Within this code, this width only feeds the Add methods' widening step (DescriptionWidth
        /// + 10).
        /// </summary>
        public double DescriptionWidth { get; set; }

        public string DialogTitle { get; set; }

        /// <summary>
        /// Message and ElementsWidth are get-only, so only the constructor sets them.
        /// </summary>
        public string Message { get;}

        public int? ElementsWidth { get; }

        /// <summary>
        /// When set, these values replace the measured window size outright, and
        /// AddToHeight/AddToWidht are then ignored.
        /// </summary>
        public double? OverwriteHeight { get; set; }

        public double? OverwriteWidth { get; set; }

        /// <summary>
        /// This extra space is added to the measured size only when no overwrite value is set; null
        /// counts as 0.
        /// </summary>
        public double? AddToHeight { get; set; }

        public double? AddToWidht { get; set; }

        public TextAlignment LabelHorizontalAlignment { get; set; }

        #endregion Properties


        public List<IDialogFormElement> DialogFormElements { get; set; }

        private void FormDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Binding happens here at load, so every element added before this point is shown.
            FlowLayout.ItemsSource = DialogFormElements;

            // A null or whitespace message collapses the description block. CalculateHeight
            // mirrors this rule by counting the description height as 0 in that case.
            Description.Visibility = !string.IsNullOrWhiteSpace(Message) ? Visibility.Visible : Visibility.Collapsed;

            // A large temporary size gives the form room to lay out before CalculateHeight reads
            // its size, so the measurement is not limited by the window's starting size.
            Height = 2000;
            Width = 2000;

            WindowSize windowSize = CalculateHeight();

            // For example, a measured 320 × 325 with AddToHeight 10 and no overwrite gives a
            // Height of 335. An OverwriteHeight of 500 gives 500 regardless of the measurement.
            // Width is derived the same way.
            Height = this.OverwriteHeight ?? (windowSize.Height + (this.AddToHeight ?? 0));
            Width = this.OverwriteWidth ?? (windowSize.Width + (this.AddToWidht ?? 0));

            // Centres the dialog on the application's main window, and the null check skips this
            // when there is no current Application. For example, owner Left 100, owner Width 1000
            // and ActualWidth 400 give Left = 100 + (1000 − 400) / 2 = 400.
            if (Application.Current != null)
            {
                var owner =  Application.Current.MainWindow;
                this.Left = owner.Left + (owner.Width - this.ActualWidth) / 2;
                this.Top = owner.Top + (owner.Height - this.ActualHeight) / 2;
            }

            // Focuses the first element that takes input, skipping empty, header and text
            // elements. If no element qualifies, the ?. operator makes this a no-op.
            DialogFormElements.FirstOrDefault(x => !(x is EmptyFormElement) && !(x is HeaderFormElement) && !(x is TextFormElement))?.Focus();
        }

        /// <summary>
        /// Computes both the window width and the window height from FlowLayout's size and the
        /// message block.
        /// </summary>
        private WindowSize CalculateHeight()
        {
            var layoutSize = this.FlowLayout.GetSize();

            double actualWidth = layoutSize.Width + 20;

            // The description is measured at the computed window width with its height capped at
            // 1000, so its DesiredSize matches the width the window will have.
            Description.Measure(new Size(actualWidth, 1000));
            var descriptionHeight = !string.IsNullOrWhiteSpace(Message) ? Description.DesiredSize.Height : 0;

            // For example, a 300 × 200 form with a 30-high message gives a width of 300 + 20 = 320
            // and a height of 200 + 30 + 40 + 55 = 325.
            double actualHeight = layoutSize.Height + descriptionHeight + 40 + 55;

            return new WindowSize(actualWidth, actualHeight);
        }

        #endregion Form Helper
    }
}
