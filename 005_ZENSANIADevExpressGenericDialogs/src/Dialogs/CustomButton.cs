/*
 * Describes one dialog button: its caption, the action it runs with the dialog window as argument,
 * and a ButtonTpe that sets its Enter or Escape role.
 */
namespace ZENSANIA.DevExpressGenericDialogs.Dialogs;

public class CustomButton
{
    public Action<Window> Action { get; set; }

    public string Text { get; set; }

    public CustomButton(string text, Action<Window> action,ButtonTpe buttonTpe = ButtonTpe.Default)
    {
        Text = text;
        Action = action;
        ButtonTpe = buttonTpe;
    }

    public ButtonTpe ButtonTpe { get; set; }
}
