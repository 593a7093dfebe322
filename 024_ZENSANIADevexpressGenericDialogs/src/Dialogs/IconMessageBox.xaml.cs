/*
 * A static Show method builds an IconMessageBox, fills in its caption, text and optional image,
 * and returns the result of the modal dialog.
 */
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Media;

namespace ZENSANIA.DevexpressGenericDialogsCore.Dialogs
{
    public partial class IconMessageBox
    {
        public IconMessageBox()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Show iconmessageBox
        /// </summary>
        /// <param name="messageBoxText"></param>
        /// <param name="caption"></param>
        /// <param name="messageBoxButton"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton messageBoxButton = MessageBoxButton.OKCancel, ImageSource image = null)
        {
            // The nested initializers set Text and Source on the named Text and Icon elements,
            // which InitializeComponent created in the constructor.
            IconMessageBox iconMessageBox = new IconMessageBox { Title = caption, Text = { Text = messageBoxText }, Icon = { Source = image } };

            if (image == null)
            {
                // With no image, the icon's margin is removed so the empty icon leaves no gap
                // beside the text.
                iconMessageBox.Icon.Margin = new Thickness(0);
            }

            // Opens modally with the requested button set and returns the MessageBoxResult it
            // produces.
            MessageBoxResult messageBoxResult = iconMessageBox.ShowDialog(messageBoxButton);
            return messageBoxResult;
        }
    }
}
