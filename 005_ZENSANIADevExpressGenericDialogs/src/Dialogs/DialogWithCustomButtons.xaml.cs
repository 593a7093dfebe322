/*
 * Builds a dialog with a message, an optional title, an optional DevExpress message-box icon and
 * an optional owner. Its buttons are created at run time from CustomButton descriptions. The
 * constructors chain so that each one adds one feature: buttons first, then the icon, then the
 * owner.
 */
using System.Windows.Input;
using System.Windows.Media;
using Key = System.Windows.Input.Key;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs;

/// <summary>
/// Interaction logic for DialogWithCustomButtons.xaml
/// </summary>
public partial class DialogWithCustomButtons
{
    public DialogWithCustomButtons(string message, string title = null, params CustomButton[] buttons)
    {
        InitializeComponent();
        Title = title;
        TextBlock.Text = message;

        // The buttons are added to the panel in reverse of the order given. Each button gets a
        // 10-unit left margin.
        foreach (var customButton in buttons.Reverse())
        {
            var btn = new Button { Content = customButton.Text, Margin = new Thickness(10, 0, 0, 0), IsTabStop = true, MinWidth = 75 };
            // Enter makes the button the default, so the Enter key triggers it. Cancel sets
            // IsCancel, so the Escape key triggers it.
            switch (customButton.ButtonTpe)
            {
                case ButtonTpe.Enter:
                    btn.IsDefault = true;
                    break;
                case ButtonTpe.Cancel:
                    btn.IsCancel = true;
                    break;
                case ButtonTpe.Default:
                    break;
                default:
                    // Any ButtonTpe value other than the three handled here throws.
                    throw new ArgumentOutOfRangeException();
            }
            btn.Click += (sender, args) => { customButton.Action.Invoke(this); };
            // Return or Space invokes the action directly and marks the key handled in the preview
            // stage, so the button's own key handling does not also run.
            btn.PreviewKeyDown += (sender, args) =>
            {
                if (args.Key == Key.Return || args.Key == Key.Space)
                {
                    customButton.Action.Invoke(this);
                    args.Handled = true;
                }
            };
            ButtonStackPanel.Children.Add(btn);
        }
    }

    public DialogWithCustomButtons(string message,
        string title = null, MessageBoxImage? image = null, params CustomButton[] buttons)
    : this(message, title, buttons)
    {
        if (image.HasValue)
        {
            // Icons come from a pack URI into the DevExpress core assembly, with the file name
            // chosen below.
            var imageUri = "pack://application:,,,/DevExpress.Xpf.Core.v25.1;component/Core/Window/Icons/";
            var imageName = string.Empty;

            if (image.HasValue)
            {

                switch (image)
                {
                    case MessageBoxImage.Error:
                        imageName = "Error_48x48.png";
                        break;
                    case MessageBoxImage.Information:
                        imageName = "Information_48x48.png";
                        break;
                    case MessageBoxImage.Warning:
                        imageName = "Warning_48x48.png";
                        break;
                    case MessageBoxImage.Question:
                        imageName = "Question_48x48.png";
                        break;
                    case MessageBoxImage.None:
                        // None leaves DialogImage untouched and unset. Aliases such as Stop or
                        // Exclamation share values with the cases above.
                        return;
                }
            }

            var imagePath = imageUri + imageName;
            DialogImage.Source =
                 (System.Windows.Media.ImageSource)new ImageSourceConverter().ConvertFromString(imagePath);
            DialogImage.Visibility = Visibility.Visible;
        }
    }

    public DialogWithCustomButtons(string message,
        string title = null, MessageBoxImage? image = null, Window owner = null, params CustomButton[] buttons)
    : this(message, title, image, buttons)
    {
        // Runs after the message, buttons and icon have been set up by the chained constructors.
        Owner = owner;
    }
}
