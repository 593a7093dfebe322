using System.Windows;

namespace ZENSANIA.DevExpressGenericDialogs.Interface;

/// <summary>
///     An element of a form dialog: its label, hint and layout, the control it shows and its saveable state.
/// </summary>
public interface IDialogFormElement
{
    /// <summary>
    ///     Identificator of the element.
    /// </summary>
    Guid ElementId { get; }

    /// <summary>
    ///     Name of the element; the key of its state.
    /// </summary>
    string ElementName { get; set; }

    /// <summary>
    ///     Element description shown as label.
    /// </summary>
    string ElementDescription { get; set; }

    /// <summary>
    ///     Element hint shown as tooltip.
    /// </summary>
    string ElementHint { get; set; }

    /// <summary>
    ///     Width of the element. Null, for variable width.
    /// </summary>
    int? ElementWidth { get; set; }

    /// <summary>
    ///     Linefeed after an element.
    /// </summary>
    bool IsFlowBreak { get; set; }

    /// <summary>
    ///     The control of the element.
    /// </summary>
    FrameworkElement FrameworkElement { get; }

    /// <summary>
    ///     Focus the control.
    /// </summary>
    void Focus();

    /// <summary>
    ///     Get the state of the element as a dictionary.
    /// </summary>
    Dictionary<string, object> GetState();

    /// <summary>
    ///     Set the state of the element with a dictionary.
    /// </summary>
    void SetState(Dictionary<string, object> state);
}
