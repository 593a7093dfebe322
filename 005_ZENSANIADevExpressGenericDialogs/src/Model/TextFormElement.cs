using ZENSANIA.DevExpressGenericDialogs.Interface;
using System.Windows;
using System.Windows.Controls;

namespace ZENSANIA.DevExpressGenericDialogs.Model;


/// <summary>
///     A textblock form element.
/// </summary>

public class TextFormElement : IDialogFormElement
{

    /// <summary>
    ///     The textblock framework element.
    /// </summary>
    private FrameworkElement? _frameworkElement;

    /// <summary>
    ///  Description of the element.
    /// </summary>
    public string? ElementDescription { get; set; }

    /// <summary>
    ///  Hight of the element in pixels.  
    /// </summary>
    public int? ElementHeight { get; set; }

    /// <summary>
    ///  Element hint to help understanding how to interact with.
    /// </summary>
    public string? ElementHint { get; set; }

    /// <summary>
    ///     Identificator of the element.
    /// </summary>
    public Guid ElementId { get; private set; }

    /// <summary>
    ///     Name of the element.
    /// </summary>
    public string? ElementName { get; set; }

    /// <summary>
    ///  Width of the element in pixels. 
    /// </summary>
    public int? ElementWidth { get; set; }




    /// <summary>
    ///     The textblock framework element.
    /// </summary>
    public FrameworkElement FrameworkElement
    {
        get
        {
            // Font and wrapping are applied on every read; only font parts that are set override
            // the TextBlock defaults, so earlier assignments remain when a part is later unset.
            TextBlock.Text = Text;

            TextBlock.TextWrapping = TextWraping ? TextWrapping.Wrap : TextWrapping.NoWrap;

            if (Font != null)
            {
                if (Font.FontFamily != null) { TextBlock.FontFamily = Font.FontFamily; }
                if (Font.FontSize != null) { TextBlock.FontSize = Font.FontSize.Value; }
                if (Font.FontStretch != null) { TextBlock.FontStretch = Font.FontStretch.Value; }
                if (Font.FontStyle != null) { TextBlock.FontStyle = Font.FontStyle.Value; }
                if (Font.FontWeight != null) { TextBlock.FontWeight = Font.FontWeight.Value; }
            }


            if (ElementHeight.HasValue)
            {
                TextBlock.Height = ElementHeight.Value;
            }

            // ElementWidth is never applied here, only ElementHeight.
            _frameworkElement = TextBlock;

            return _frameworkElement;
        }
    }

    /// <summary>
    ///     Linefeed after an element.
    /// </summary>
    public bool IsFlowBreak { get; set; }

    /// <summary>
    /// Text of the Dialog
    /// </summary>
    public string? Text { get; set; }

    /// <summary>
    ///     The textblock framework element.
    /// </summary>
    public TextBlock TextBlock { get; private set; }


    /// <summary>
    /// Font of the Text
    /// </summary>
    public GenericDialogFont Font { get; set; }

    public bool TextWraping { get; set; }



    /// <summary>
    ///     Constructor for the <see cref="TextFormElement"/>.
    /// </summary>
    public TextFormElement()
    {
        TextBlock = new TextBlock();
    }

    /// <summary>
    ///     Focus the framework element.
    /// </summary>
    public void Focus() => TextBlock?.Focus();

    /// <summary>
    ///     Get the state of the element as a dictionary.
    /// </summary>
    /// <returns>The state as a <see cref="Dictionary{TKey,TValue}"/>.</returns>
    public Dictionary<string, object> GetState() => new();

    /// <summary>
    ///     Set the state of the element with a dictionary
    /// </summary>
    /// <param name="state">The new state to set.</param>
    public void SetState(Dictionary<string, object> state)
    {

    }
}
