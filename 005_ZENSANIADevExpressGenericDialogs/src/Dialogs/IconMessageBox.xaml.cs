/*
 * Dialog that shows a message, a caption and an optional image, and returns the button the user
 * pressed.
 */
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Core;

namespace ZENSANIA.DevExpressGenericDialogs.Dialogs;

/// <summary>
/// Interaction logic for IconMessageBox.xaml
/// </summary>
public partial class IconMessageBox : DXDialog
{
    public IconMessageBox()
    {
        InitializeComponent();
    }

    public static MessageBoxResult Show(string messageBoxText,
        string caption,
        MessageBoxButton messageBoxButton = MessageBoxButton.OKCancel,
        ImageSource? image = null)
    {
        var iconWindow = new IconMessageBox()
        {
            Title = caption,
            Text = { Text = messageBoxText },
            Image =
            {
                Source = image
            }
        };

        // With no image, the image element's margin is set to zero so it adds no empty space.
        if (image == null)
        {
            iconWindow.Image.Margin = new Thickness(0);
        }

        // Blocks until the dialog closes.
        return iconWindow.ShowDialog(messageBoxButton);
    }
}
