using DevExpress.Xpf.Editors;
using ZENSANIA.DevExpressGenericDialogs.Interface;
using System.Windows;
using System.Windows.Controls;

namespace ZENSANIA.DevExpressGenericDialogs.Model;

/// <summary>
///     A radio button group form element.
/// </summary>
public class RadioGroupFormElement : IDialogFormElement
{
    /// <summary>
    ///     The radio button framework element.
    /// </summary>
    private FrameworkElement _frameworkElement;

    /// <summary>
    ///     Identificator of the element.
    /// </summary>
    public Guid ElementId { get; set; }

    /// <summary>
    ///     Name of the element.
    /// </summary>
    public string ElementName { get; set; }

    /// <summary>
    ///     Element description to help understanding the information to enter.
    /// </summary>
    public string ElementDescription { get; set; }

    /// <summary>
    ///     Element hint to help understanding how to interact with.
    /// </summary>
    public string ElementHint { get; set; }

    /// <summary>
    ///     Width of the element. Unused.
    /// </summary>
    public int? ElementWidth { get; set; }

    /// <summary>
    ///     The radio button framework element.
    /// </summary>
    public FrameworkElement FrameworkElement
    {
        get
        {
            // Each read of this property pushes the current model values back into the same
            // ListBoxEdit instance, so the control is reused and never rebuilt.
            ListBoxEdit.ItemsSource = ItemSource;
            ListBoxEdit.DisplayMember = DisplayMember;
            ListBoxEdit.ValueMember = ValueMember;
            ListBoxEdit.EditValue = SelectedItem;
            ListBoxEdit.HorizontalAlignment = HorizontalAlignment.Stretch;
            ListBoxEdit.VerticalAlignment = VerticalAlignment.Center;
            ListBoxEdit.VerticalContentAlignment = VerticalAlignment.Center;
            ListBoxEdit.StyleSettings = new RadioListBoxEditStyleSettings();

            // Without a width the control stretches horizontally to fill its container.
            if (ElementWidth.HasValue)
            {
                ListBoxEdit.Width = ElementWidth.Value;
            }

            _frameworkElement = ListBoxEdit;

            return _frameworkElement;
        }
    }

    /// <summary>
    ///     Focus the framework element.
    /// </summary>
    public void Focus() => ListBoxEdit?.Focus();

    /// <summary>
    ///     Linefeed after an element.
    /// </summary>
    public bool IsFlowBreak { get; set; }

    /// <summary>
    ///     Items to select from in the radio group.
    /// </summary>
    public List<Object> ItemSource { get; set; }

    /// <summary>
    ///     The selected item.
    /// </summary>
    public Object SelectedItem { get; set; }

    /// <summary>
    ///     Displaymemb for the items.
    /// </summary>
    public string DisplayMember { get; set; }

    /// <summary>
    ///     Value member for the items.
    /// </summary>
    public string ValueMember { get; set; }

    /// <summary>
    ///     The radio button group instance.
    /// </summary>
    public ListBoxEdit ListBoxEdit { get; private set; }

    /// <summary>
    ///     Constructor for the <see cref="RadioGroupFormElement"/>.
    /// </summary>
    public RadioGroupFormElement()
    {
        ListBoxEdit = new ListBoxEdit();
        // Keeps SelectedItem in step with user choices, so GetState reflects the control without
        // reading it directly.
        ListBoxEdit.EditValueChanged += (sender, args) =>
        {
            SelectedItem = args.NewValue;
        };
    }

    /// <summary>
    ///     Get the state of the element as a dictionary.
    /// </summary>
    /// <returns>The state as a <see cref="Dictionary{TKey,TValue}"/>.</returns>
    public Dictionary<string, object> GetState() => new Dictionary<string, object>
    {
        {nameof(SelectedItem), SelectedItem},
    };

    /// <summary>
    ///     Set the state of the element with a dictionary
    /// </summary>
    /// <param name="state">The new state to set.</param>
    public void SetState(Dictionary<string, object> state)
    {
        // After a JSON round trip the stored value is a string, so the selection matches only
        // where that string equals a value produced by ValueMember or the item itself.
        if (state.TryGetValue(nameof(SelectedItem), out var selectedItem))
        {
            SelectedItem = selectedItem;
        }

        if (ListBoxEdit != null)
        {
            ListBoxEdit.EditValue = SelectedItem;
        }
    }
}
