/*
 * Builds a modal DevExpress form dialog from form element models: each Add method creates one
 * element with a default width and hands it to AddFormElement, which puts it either in the flat
 * element list or in a named tab. Nothing is laid out until the Loaded handler runs. That handler
 * binds either the tab control or the flow layout, measures the content and sizes the window from
 * the measurement unless fixed sizes were given. ShowDialogCustomButtons swaps the footer for
 * caller-defined buttons, whose click handler stores the chosen return value before closing.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.LayoutControl;
using ZENSANIA.DevExpressGenericDialogs.Helper;
using ZENSANIA.DevExpressGenericDialogs.Interface;
using ZENSANIA.DevExpressGenericDialogs.Model;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs;

/// <summary>
/// Interaction logic for FormDialog.xaml
/// </summary>
public partial class FormDialog : DXDialog
{
    /// <summary>
    /// Set by ShowDialogCustomButtons before the dialog is shown and read in the Loaded handler,
    /// which then collapses the standard footer and shows ButtonRow instead.
    /// </summary>
    private bool _hideFooter;
  /// <summary>
  /// Pairs a layout item with an optional width and a flow-break flag; each instance gets a fresh
  /// Guid as its Id in the constructor.
  /// </summary>
  [Serializable]
  private class WidthElement
  {
    public Guid Id { get; set; }
    public int? ElementWidth { get; set; }

    public bool IsFlowBreak { get; set; }

    public FrameworkElement LayoutItem { get; set; }

    public WidthElement()
    {
      Id = Guid.NewGuid();
    }
  }
  

  /// <summary>
  /// Starts at -1 unless a parameter object supplies a value. Each Add method with a description
  /// argument adds this value plus 10 to the element width when the description is null.
  /// </summary>
  public double DescriptionWidth { get; set; }

  public string DialogTitle { get; set; }

  public string Message { get; }
  /// <summary>
  /// Fallback width for elements added without an explicit width; when it is also null, the Add
  /// methods use 200.
  /// </summary>
  public int? ElementsWidth { get; }

  /// <summary>
  /// When set, replaces the computed window height or width outright, and the matching AddTo value
  /// is then ignored. The same value is also given to the tab control.
  /// </summary>
  public double? OverwriteHeight { get; set; }
  public double? OverwriteWidth { get; set; }
  /// <summary>
  /// Extra space added to the measured size, used only when the matching Overwrite value is null.
  /// </summary>
  public double? AddToHeight { get; set; }
  public double? AddToWidht { get; set; }
  public TextAlignment LabelHorizontalAlignment { get; set; }

  public List<IDialogFormElement> DialogFormElements { get; set; }
  
  /// <summary>
  /// Stays null until the first element is added with a tab name or AddTab is called. The Loaded
  /// handler shows the tab control instead of the flow layout once it holds at least one tab.
  /// </summary>
  private List<FormDialogTabs> DialogTabs { get; set; }

  /// <summary>
  /// Chains to the main constructor, then applies the alignment and description width from the
  /// parameter object. A null DescriptionWidth becomes -1, as in the main constructor.
  /// </summary>
  public FormDialog(FormDialogParameter param, List<IDialogFormElement> dialogFormElements = null)
    :this(param.DialogTitle, param.Message, dialogFormElements, param.ElementsWidth, param.OverwriteHeight, param.OverwriteWidth)
  {
    LabelHorizontalAlignment = param.LabelHorizontalAlignment;
    DescriptionWidth = param.DescriptionWidth ?? -1;
  }

  public FormDialog(string dialogTitle, 
    string message = null, 
    List<IDialogFormElement> dialogFormElements = null, 
    int? elementsWidth = null, double? overwriteHeight = null, double? overwriteWidth = null)

  {
    DescriptionWidth = -1;

    DialogTitle = dialogTitle;
    Message = message;
    ElementsWidth = elementsWidth;
    OverwriteHeight = overwriteHeight;
    OverwriteWidth = overwriteWidth;

    // A null list is replaced by an empty one, so AddFormElement and the Loaded handler can add to
    // and bind it without null checks.
    DialogFormElements = dialogFormElements ?? new List<IDialogFormElement>();

    InitializeComponent();

    Description.Text = message;
    Title = dialogTitle;
    // Set after InitializeComponent, so the parameter constructor's assignment, which runs after
    // this body, is the one that takes effect.
    LabelHorizontalAlignment = TextAlignment.Left;

    // Without a running WPF Application there is no main window, so the dialog is left without an
    // owner.
    if (Application.Current == null) return;
    Owner = Application.Current.MainWindow;
  }

  public TextBoxFormElement AddTextbox(
    string description, 
    string text = null,
    string hint = null, 
    int? height = null,
    int? width = null,
    bool? multiline = null,
    bool isFlowBreak = false,
    string tabName = null,
    string elementName = null)
  {
    // Width resolves in order: the width argument, then ElementsWidth, then 200. Example: width
    // null and ElementsWidth 150 gives 150.
    TextBoxFormElement element = new TextBoxFormElement
    {
      ElementDescription = description,
      ElementHeight = height,
      ElementWidth = width ?? ElementsWidth ?? 200,
      Multiline = multiline ?? false,
      Text = text,
      IsFlowBreak = isFlowBreak,
      ElementHint = hint,
      ElementName = elementName,
    };
    // With no description label, the element takes the label's space as well. With the default
    // DescriptionWidth of -1 the width grows by Convert.ToInt32(9), so 200 becomes 209. With 120
    // it grows by 130, so 200 becomes 330.
    if (description == null)
    {
      element.ElementWidth = element.ElementWidth + Convert.ToInt32(DescriptionWidth + 10);
    }
    // Registration must come after the width adjustment so the stored element already has its
    // final width; the same element is returned for the caller to read back later.
    AddFormElement(tabName, element);
    return element;
  }

  public TextFormElement AddText(string description,
    string text = null,
    string hint = null,
    int? height = null,
    int? width = null,
    GenericDialogFont font = null,
    bool textWraping = true,
    bool isFlowBreak = false,
    string tabName = null,
    string elementName = null)
  {
    // Same width fallback as the other Add methods. TextWraping defaults to true here, while the
    // font is passed through and may be null.
    TextFormElement element = new TextFormElement
    {
      ElementDescription = description,
      ElementHeight = height,
      ElementWidth = width ?? ElementsWidth ?? 200,
      TextWraping = textWraping,
      Text = text,
      Font = font,
      IsFlowBreak = isFlowBreak,
      ElementHint = hint,
      ElementName = elementName,
    };
    if (description == null)
    {
      element.ElementWidth = element.ElementWidth + Convert.ToInt32(DescriptionWidth + 10);
    }

    AddFormElement(tabName, element);
    return element;
  }

  public CheckBoxFormElement AddCheckbox(string description,
    bool isChecked = false,
    string hint = null,
    int? width = null,
    bool isFlowBreak = false,
    string tabName = null,
    string elementName = null)
  {
    // Checkbox, password, button and path elements take no height argument, so their height is
    // left to the element model.
    CheckBoxFormElement element = new CheckBoxFormElement
    {
      ElementDescription = description,
      ElementWidth = width ?? ElementsWidth ?? 200,
      Checked = isChecked,
      IsFlowBreak = isFlowBreak,
      ElementHint = hint,
      ElementName = elementName,
    };
    if (description == null)
    {
      element.ElementWidth = element.ElementWidth + Convert.ToInt32(DescriptionWidth + 10);
    }

    AddFormElement(tabName, element);
    return element;
  }

  public CheckListBoxFormElement AddCheckListBox(string description,
    List<object> itemSource,
    List<object> selectedItems = null,
    string hint = null,
    int? width = null,
    bool isFlowBreak = false,
    string displayMember = null,
    string valueMember = null,
    string tabName = null,
    string elementName = null)
  {
    // The item source is stored as given; selectedItems may be null when nothing is preselected.
    CheckListBoxFormElement element = new CheckListBoxFormElement
    {
      ElementDescription = description,
      ElementWidth = width ?? ElementsWidth ?? 200,
      DisplayMember = displayMember,
      ItemSource = itemSource,
      SelectedItems = selectedItems,
      ValueMember = valueMember,
      IsFlowBreak = isFlowBreak,
      ElementHint = hint,
      ElementName = elementName,
    };
    if (description == null)
    {
      element.ElementWidth = element.ElementWidth + Convert.ToInt32(DescriptionWidth + 10);
    }

    AddFormElement(tabName, element);
    return element;
  }

  public PasswordFormElement AddPasswordBox(
    string description,
    string password = null,
    string hint = null,
    int? width = null, 
    bool isFlowBreak = false,
    string tabName = null,
    string elementName = null)
  {
    PasswordFormElement element = new PasswordFormElement
    {
      ElementDescription = description,
      ElementWidth = width ?? ElementsWidth ?? 200,
      Password = password,
      IsFlowBreak = isFlowBreak,
      ElementHint = hint,
      ElementName = elementName,
    };
    if (description == null)
    {
      element.ElementWidth = element.ElementWidth + Convert.ToInt32(DescriptionWidth + 10);
    }

    AddFormElement(tabName, element);
    return element;
  }

  public ComboboxFormElement AddCombobox(string description,
    List<object> itemSource,
    object selectedItem = null,
    string hint = null,
    int? width = null,
    bool enableClearValue = false,
    bool isFlowBreak = false,
    string displayMember = null,
    string valueMember = null,
    string tabName = null,
    string elementName = null)
  {
    // EnableClearValue, display member and value member are passed through unchanged; the combobox
    // does not check that the selected item is in itemSource.
    ComboboxFormElement element = new ComboboxFormElement
    {
      ElementDescription = description,
      ElementWidth = width ?? ElementsWidth ?? 200,
      EnableClearValue = enableClearValue,
      DisplayMember = displayMember,
      ItemSource = itemSource,
      SelectedItem = selectedItem,
      ValueMember = valueMember,
      IsFlowBreak = isFlowBreak,
      ElementHint = hint,
      ElementName = elementName,
    };
    if (description == null)
    {
      element.ElementWidth = element.ElementWidth + Convert.ToInt32(DescriptionWidth + 10);
    }

    AddFormElement(tabName, element);
    return element;
  }

  public ComboboxFormElement AddEnumCombobox<T>(string description,
    object selectedItem = null,
    string hint = null,
    int? width = null,
    bool enableClearValue = false,
    bool isFlowBreak = false,
    string displayMember = null,
    string valueMember = null,
    string tabName = null,
    string elementName = null) where T : struct, IConvertible
  {
    // Items come from EnumHelper.GetValues<T>, with each value boxed to object so the list fits
    // the List<object> item source used by ComboboxFormElement.
    ComboboxFormElement element = new ComboboxFormElement
    {
      ElementDescription = description,
      ElementWidth = width ?? ElementsWidth ?? 200,
      EnableClearValue = enableClearValue,
      DisplayMember = displayMember,
      ItemSource = EnumHelper.GetValues<T>().Select(x => (object) x).ToList(),
      SelectedItem = selectedItem,
      ValueMember = valueMember,
      IsFlowBreak = isFlowBreak,
      ElementHint = hint,
      ElementName = elementName,
    };
    if (description == null)
    {
      element.ElementWidth = element.ElementWidth + Convert.ToInt32(DescriptionWidth + 10);
    }

    AddFormElement(tabName, element);
    return element;
  }

  public RadioGroupFormElement AddRadioGroup(string description,
    List<object> itemSource,
    object selectedItem = null,
    string hint = null,
    int? width = null,
    bool isFlowBreak = false,
    string displayMember = null,
    string valueMember = null,
    string tabName = null,
    string elementName = null)
  {
    RadioGroupFormElement element = new RadioGroupFormElement
    {
      ElementDescription = description,
      ElementWidth = width ?? ElementsWidth ?? 200,
      DisplayMember = displayMember,
      ItemSource = itemSource,
      SelectedItem = selectedItem,
      ValueMember = valueMember,
      IsFlowBreak = isFlowBreak,
      ElementHint = hint,
      ElementName = elementName,
    };
    if (description == null)
    {
      element.ElementWidth = element.ElementWidth + Convert.ToInt32(DescriptionWidth + 10);
    }

    AddFormElement(tabName, element);
    return element;
  }

  public DatepickerFormElement AddDatePicker(
    string description,
    DatePickerType type,
    DateTime? dateTime,
    string hint = null,
    int? width = null,
    bool isFlowBreak = false,
    string tabName = null,
    string elementName = null)
  {
    // The picker type goes to the constructor rather than to an initializer property. A null
    // dateTime is allowed, since the parameter is nullable.
    DatepickerFormElement element = new DatepickerFormElement(type)
    {
      ElementDescription = description,
      ElementWidth = width ?? ElementsWidth ?? 200,
      DateTime = dateTime,
      IsFlowBreak = isFlowBreak,
      ElementHint = hint,
      ElementName = elementName,
    };
    if (description == null)
    {
      element.ElementWidth = element.ElementWidth + Convert.ToInt32(DescriptionWidth + 10);
    }

    AddFormElement(tabName, element);
    return element;
  }

  /// <summary>
  /// Adds a placeholder element, for example to push the next element onto a new flow position. It
  /// has no width or description, and the Loaded handler never gives it focus.
  /// </summary>
  public void AddEmptyElement(bool isFlowBreak = false, string tabName = null,
    string elementName = null)
  {
    EmptyFormElement element = new EmptyFormElement
    {
      IsFlowBreak = isFlowBreak,
      ElementName = elementName,
    };
    AddFormElement(tabName, element);
  }
  /// <summary>
  /// Header elements carry only their text and flow-break flag, so no width is set for them.
  /// </summary>
  public void AddHeaderFormElement(string headerText, bool isFlowBreak = false, string tabName = null,
    string elementName = null)
  {
    HeaderFormElement element = new HeaderFormElement
    {
      Header = headerText,
      IsFlowBreak = isFlowBreak,
      ElementName = elementName,
    };
    AddFormElement(tabName, element);
  }

  public PathSelectorFormElement AddPathSelector(
    string description,
    PathSelectorType selectorType,
    string path = null,
    string hint = null,
    bool? pathIsTextEditable = true,
    int? width = null,
    bool isFlowBreak = false,
    string tabName = null,
    string elementName = null)
  {
    // pathIsTextEditable defaults to true and is passed on as a nullable value.
    PathSelectorFormElement element = new PathSelectorFormElement(selectorType)
    {
      ElementDescription = description,
      ElementWidth = width ?? ElementsWidth ?? 200,
      IsFlowBreak = isFlowBreak,
      ElementHint = hint,
      ElementName = elementName,
      PathIsTextEditable = pathIsTextEditable,
      Path = path
    };
    if (description == null)
    {
      element.ElementWidth = element.ElementWidth + Convert.ToInt32(DescriptionWidth + 10);
    }

    AddFormElement(tabName, element);
    return element;
  }

  public ButtonFormElement AddButton(
    string description,
    string buttonText,
    string hint = null,
    int? width = null,
    bool isFlowBreak = false,
    string tabName = null,
    string elementName = null)
  {
    ButtonFormElement element = new ButtonFormElement
    {
      ElementDescription = description,
      ElementWidth = width ?? ElementsWidth ?? 200,
      IsFlowBreak = isFlowBreak,
      ElementHint = hint,
      ElementName = elementName,
      ButtonText = buttonText
    };
    if (description == null)
    {
      element.ElementWidth = element.ElementWidth + Convert.ToInt32(DescriptionWidth + 10);
    }

    AddFormElement(tabName, element);
    return element;
  }

  public DataGridFormElement AddDataGrid(object data, 
    List<string> columns = null,
    int? height = null,
    int? width = null, 
    bool isFlowBreak = false, 
    string tabName = null,
    string elementName = null)
  {
    // A grid has no description label, so there is no width adjustment here. Its height falls back
    // to 200 when not given, unlike the text elements, which leave height null.
    DataGridFormElement element = new DataGridFormElement
    {
      GridData = data,
      ElementHeight = height ?? 200,
      ElementWidth = width ?? ElementsWidth ?? 200,
      IsFlowBreak = isFlowBreak,
      ElementName = elementName,
    };
    // Explicit column names each become one GridColumn bound by field name. Without them the grid
    // generates its columns from the data, keeping any columns that already exist.
    if (columns != null)
    {
      foreach (string gridDataColumn in columns)
      {
        element.DataGrid.Columns.Add(new GridColumn() { FieldName = gridDataColumn });
      }
    }
    else {
      element.DataGrid.AutoGenerateColumns = AutoGenerateColumnsMode.KeepOld;
      element.DataGrid.EnableSmartColumnsGeneration = true;
    }

    AddFormElement(tabName, element);
    return element;
  }

  private void FormDialog_OnLoaded(object sender, RoutedEventArgs e)
  {
    // When any tab exists, the tab control is shown and the flow layout is hidden.
    if (DialogTabs != null && DialogTabs.Any())
    {
      TabControl.ItemsSource = DialogTabs;
      TabControl.Visibility = Visibility.Visible;
      FlowLayout.Visibility = Visibility.Collapsed;
    }
    else
    {
      FlowLayout.ItemsSource = DialogFormElements;
      TabControl.Visibility = Visibility.Collapsed;
      FlowLayout.Visibility = Visibility.Visible;
    }

    Description.Visibility = !string.IsNullOrWhiteSpace(Message) ? Visibility.Visible : Visibility.Collapsed;
    // The flow layout is bound to the untabbed elements whether or not tabs are shown.
    FlowLayout.ItemsSource = DialogFormElements;
    Description.Visibility = !string.IsNullOrWhiteSpace(Message) ? Visibility.Visible : Visibility.Collapsed;

    // The custom button row replaces the footer only when ShowDialogCustomButtons set the flag
    // before ShowDialog.
    if (_hideFooter == true)
    {
      Footer.Visibility = Visibility.Collapsed;
      ButtonRow.Visibility = Visibility.Visible;
    }

    // The window is set to 2000 by 2000 before measuring, and these values are then replaced by
    // the computed or overwritten size below.
    Height = 2000;
    Width = 2000;

    WindowSize tabSize = CalculateHeight();


    // Tabbed dialogs get 30 more here on top of the 30 already added in CalculateHeight. Example:
    // a computed height of 465 with AddToHeight null gives 495. An OverwriteHeight skips all
    // additions.
    Height = OverwriteHeight ?? tabSize.Height + (AddToHeight ?? 0) + (DialogTabs != null && DialogTabs.Any() ? 30 : 0);
    Width = OverwriteWidth ?? tabSize.Width + (AddToWidht ?? 0);
    if (OverwriteHeight != null)
    {
      TabControl.Height = (double)OverwriteHeight;
    }

    if (OverwriteWidth != null)
    {
      TabControl.Width = (double)OverwriteWidth;
    }

    // Gives focus to the first input-type element, skipping placeholders, headers and plain text.
    // Only the untabbed list is searched, so elements inside tabs are not focused here.
    DialogFormElements.FirstOrDefault(x => x is not EmptyFormElement && x is not HeaderFormElement && x is not TextFormElement)?.Focus();
  }
  /// <summary>
  /// Adds a new tabname to the form
  /// </summary>
  /// <param name="name">Tabname</param>
  /// <param name="element">existing form element</param>
  public void AddTab(string name, IDialogFormElement element = null)
  {
    // A new tab is always appended, even if a tab with the same name exists. AddFormElement later
    // matches only the first tab with that name.
    FormDialogTabs dialogTab = new FormDialogTabs
    {
        DialogFormElements = new List<IDialogFormElement>(),
        TabName = name
    };

    if (element != null)
    {
      dialogTab.DialogFormElements.Add(element);
      
    }
    if (DialogTabs == null)
      DialogTabs = new List<FormDialogTabs>();
    DialogTabs.Add(dialogTab);
  }

  /// <summary>
  /// Adds a new FormElement to the form
  /// </summary>
  /// <param name="tabName">If set it switch to a TabContent</param>
  /// <param name="formElement">Existing Element for the dialog</param>
  private void AddFormElement(string tabName, IDialogFormElement formElement)
  {
    // A null tab name puts the element in the flat list. Any other name, including an empty
    // string, is matched by exact string equality against existing tabs.
    if (tabName != null)
    {
      DialogTabs ??= [];
      FormDialogTabs existingTab = DialogTabs.FirstOrDefault(x => x.TabName == tabName);
      if (existingTab != null)
      {
        existingTab.DialogFormElements.Add(formElement);
      }
      else
      {
        // The first element for an unknown tab name creates that tab, with the element as its
        // first entry.
        AddTab(tabName, formElement);
      }
    }
    else
    {
      DialogFormElements.Add(formElement);
    }
  }
  /// <summary>
  /// Calculates the height of the form based on the tabs with the most elemtents and the calculated message height
  /// Additionaly there are some values added for better compatibiltiy
  /// </summary>
  /// <returns>Calulcated Height for the form</returns>
  private WindowSize CalculateHeight()
  {
    // For tabs, every tab is measured separately and the largest width and height are kept
    // independently, so they may come from different tabs.
    if (DialogTabs != null && DialogTabs.Any())
    {
      double maxTabWidth = 0;
      double maxTabHeight = 0;

      // calulcate the size of each tab to get the width / Height of the biggest
      foreach (FormDialogTabs DialogTab in DialogTabs)
      {
        WindowSize tabSize = CalculateTabSize(DialogTab.DialogFormElements);
        maxTabWidth = Math.Max(maxTabWidth, tabSize.Width);
        maxTabHeight = Math.Max(maxTabHeight, tabSize.Height);
      }

      double maxWidth = maxTabWidth + 20;

      // The message height is read from Description's last measured size; unlike the flow branch,
      // there is no fresh Measure call here.
      double messageHeight = string.IsNullOrWhiteSpace(Message) ? 0 : Description.DesiredSize.Height;

      // Fixed allowances are added to the tallest tab: 40, 55 and 30. Example: tab height 300 and
      // message 40 give 300 + 40 + 40 + 55 + 30 = 465.
      double maxHeight = maxTabHeight + messageHeight + 40 + 55 + 30;

      return new WindowSize(maxWidth, maxHeight);
    }

    Size layoutSize = FrameworkElementExtensions.GetSize(FlowLayout);
    double maxWidth1 = layoutSize.Width + 20;


    // The message is measured against the layout width plus 20, capped at 1000 high, so its
    // wrapped height matches the window width. Example: layout 400 by 250 with no message gives
    // 420 by 295.
    Description.Measure(new Size(maxWidth1, 1000));
    double messageHeight1 = string.IsNullOrWhiteSpace(Message) ? 0 : Description.DesiredSize.Height;

    double maxHeight1 = layoutSize.Height + messageHeight1 + 40 + 55;

    return new WindowSize(maxWidth1, maxHeight1);
  }
  /// <summary>
  /// Calculates the height of the given form elements
  /// </summary>
  /// <param name="elements">FormElements</param>
  /// <returns>WindowSize according to Size of given elements</returns>
  private WindowSize CalculateTabSize(List<IDialogFormElement> elements)
  {
    // A throwaway layout uses the same item template as the dialog, so the measured sizes reflect
    // the real element controls.
    FlowLayoutControl tempLayout = new FlowLayoutControl
    {
        ItemTemplate = (DataTemplate) Resources["FormElementTemplate"],
        ItemsSource = elements
    };

    // Measuring with infinite space returns the content's natural, unwrapped size rather than a
    // size limited by any window.
    tempLayout.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
    var tabSize = new WindowSize(tempLayout.DesiredSize.Width, tempLayout.DesiredSize.Height);

    // The element controls are shown in the tab afterwards, so the measuring layout lets go of them.
    tempLayout.ItemsSource = null;
    return tabSize;
  }
  /// <summary>
  /// ShowDialog with Custom Buttons enabled
  /// </summary>
  public FormDialogResult ShowDialogCustomButtons(params ButtonDefinition<FormDialogResult>[] buttonDefinitions)
  {
    // Forwards to the generic overload with FormDialogResult as the return type.
    return ShowDialogCustomButtons<FormDialogResult>(buttonDefinitions);
  }
  
  /// <summary>
  /// ShowDialog with Custom Buttons enabled
  /// </summary>
  public T ShowDialogCustomButtons<T>(params ButtonDefinition<T>[] buttonDefinitions)
  {
    T returnValue = default;
    // With no button definitions the dialog shows its standard footer, and the default of T is
    // returned.
    if ((buttonDefinitions == null || buttonDefinitions.Length == 0))
    {
      this.ShowDialog();
      return returnValue;
    }

    // Each definition becomes one button with its text, hint as tooltip and a 6-pixel left margin.
    // The click handler writes into the captured returnValue, which is why that local is declared
    // before the buttons.
    IEnumerable<SimpleButton> buttons = buttonDefinitions.Select(x =>
    {
      SimpleButton button = new SimpleButton()
      {
        Content = x.Text,
        ToolTip = x.Hint,
        Margin = new Thickness(6, 0, 0, 0)
      };
      button.Click += (sender, args) =>
      {
        // The optional action always runs first. A button whose definition does not close on click
        // leaves the dialog open and the return value unchanged.
        x.Action?.Invoke();
        if (!x.CloseOnClick)
        {
          return;
        }

        returnValue = x.ReturnValue;
        Close();
      };
      return button;
    });

    ButtonRow.ItemsSource = buttons;
    // Must be set before ShowDialog, because the Loaded handler reads it to swap the footer for
    // these buttons.
    _hideFooter = true;
    this.ShowDialog();
    // If the window is closed without a closing button, for example from the title bar, the
    // default of T is returned.
    return returnValue;
  }
}
