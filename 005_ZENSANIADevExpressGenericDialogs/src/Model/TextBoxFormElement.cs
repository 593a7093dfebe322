using DevExpress.Xpf.Editors;
using ZENSANIA.DevExpressGenericDialogs.Interface;
using System.Windows;
using System.Windows.Controls;

namespace ZENSANIA.DevExpressGenericDialogs.Model;

/// <summary>
///     A textbox form element.
/// </summary>
public class TextBoxFormElement : IDialogFormElement
{
    /// <summary>
    ///     The textbox framework element.
    /// </summary>
    private FrameworkElement _frameworkElement;

    /// <summary>
    ///     Identificator of the element.
    /// </summary>
    public Guid ElementId { get; private set; }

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
    ///     The textbox framework element.
    /// </summary>
    public FrameworkElement FrameworkElement
    {
        get
        {
            // The control is reused across reads; the model Text, set through the handler or
            // SetState, is pushed back in on each access.
            TextEdit.Text = Text;
            TextEdit.AcceptsReturn = Multiline;

            if (Multiline)
            {
                // Multiline boxes align text to the top so extra lines grow downward inside a
                // fixed height.
                TextEdit.VerticalContentAlignment = VerticalAlignment.Top;
            }

            if (ElementHeight.HasValue)
            {
                TextEdit.Height = ElementHeight.Value;
            }

            _frameworkElement = TextEdit;

            return _frameworkElement;
        }
    }

    /// <summary>
    ///     Linefeed after an element.
    /// </summary>
    public bool IsFlowBreak { get; set; }

    /// <summary>
    ///     The height of the textbox.
    /// </summary>
    public int? ElementHeight { get; set; }

    /// <summary>
    ///     Whether the textbox can display multilines.
    /// </summary>
    public bool Multiline { get; set; }

    /// <summary>
    ///     The text value of the textbox.
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    ///     The textbox framework element.
    /// </summary>
    public TextEdit TextEdit { get; private set; }

    /// <summary>
    ///     Constructor for the <see cref="TextBoxFormElement"/>.
    /// </summary>
    public TextBoxFormElement()
    {
        TextEdit = new TextEdit();
        TextEdit.EditValueChanged += (sender, args) =>
        {
            // Null edit values map to a null Text rather than an empty string.
            Text = args.NewValue?.ToString();
        };
    }


    /// <summary>
    ///     Focus the framework element.
    /// </summary>
    public void Focus() => TextEdit?.Focus();

    /// <summary>
    ///     Get the state of the element as a dictionary.
    /// </summary>
    /// <returns>The state as a <see cref="Dictionary{TKey,TValue}"/>.</returns>
    public Dictionary<string, object> GetState() => new Dictionary<string, object>
    {
        {nameof(Text), Text},
    };

    /// <summary>
    ///     Set the state of the element with a dictionary
    /// </summary>
    /// <param name="state">The new state to set.</param>
    public void SetState(Dictionary<string, object> state)
    {
        if (state.TryGetValue(nameof(Text), out var text))
        {
            // A value that is not a string clears Text to null.
            Text = text as string;
        }

        if (TextEdit != null)
        {
            TextEdit.Text = Text;
        }
    }
}
