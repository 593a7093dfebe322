/*
 * Wraps a ready-made form grid in a window that sizes to its content. The window centers on the
 * main window when that window is loaded, otherwise on the screen. ShowDialog fills a footer with
 * buttons picked by the MessageBoxButton value, builds the window content and blocks until the
 * window closes. Each button calls Finish, which records its result and sets DialogResult, and
 * ShowDialog then returns that result.
 */
using System.Windows;
using System.Windows.Controls;
using Wpf.Ui.Controls;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace ZENSANIA.DatabaseManager.Dialogs
{
    /// <summary>
    /// Window of an <see cref="OldFormDialog"/>: the generated grid above a row of footer buttons.
    /// </summary>
    public class OldFormDialogWindow : FluentWindow
    {
        private readonly Grid _content;
        /// <summary>
        /// Stays None unless a footer button calls Finish, so closing the window another way
        /// returns None.
        /// </summary>
        private MessageBoxResult _result = MessageBoxResult.None;

        /// <summary>
        /// Creates the window around the generated form grid.
        /// </summary>
        public OldFormDialogWindow(string title, Grid content)
        {
            Title = title;
            _content = content;
            SizeToContent = SizeToContent.WidthAndHeight;
            MinWidth = 400;
            Window owner = Application.Current?.MainWindow;
            // The main window becomes the owner only when it is loaded and is not this window,
            // because a window cannot own itself and WPF rejects an owner that has not been shown.
            if (owner != null && owner != this && owner.IsLoaded)
            {
                Owner = owner;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }

        /// <summary>
        /// Shows the window modally with the given buttons and returns the button that closed it
        /// (None when it was closed another way).
        /// </summary>
        public MessageBoxResult ShowDialog(MessageBoxButton buttons)
        {
            StackPanel footer = DialogChromeBuilder.CreateFooterPanel();
            switch (buttons)
            {
                case MessageBoxButton.OKCancel:
                    footer.Children.Add(DialogChromeBuilder.CreateFooterButton("OK", () => Finish(MessageBoxResult.OK), true));
                    footer.Children.Add(DialogChromeBuilder.CreateFooterButton("Cancel", () => Finish(MessageBoxResult.Cancel), false, true, true, 0));
                    break;
                case MessageBoxButton.YesNo:
                case MessageBoxButton.YesNoCancel:
                    footer.Children.Add(DialogChromeBuilder.CreateFooterButton("Yes", () => Finish(MessageBoxResult.Yes), true));
                    // For YesNo, No is the last button and gets the same trailing arguments as a
                    // closing Cancel; for YesNoCancel it gets 8 instead of 0 because Cancel
                    // follows.
                    footer.Children.Add(DialogChromeBuilder.CreateFooterButton("No", () => Finish(MessageBoxResult.No), false, buttons == MessageBoxButton.YesNo, true, buttons == MessageBoxButton.YesNo ? 0 : 8));
                    if (buttons == MessageBoxButton.YesNoCancel)
                    {
                        footer.Children.Add(DialogChromeBuilder.CreateFooterButton("Cancel", () => Finish(MessageBoxResult.Cancel), false, true, true, 0));
                    }

                    break;
                // Covers OK and every other value with a single OK button.
                default:
                    footer.Children.Add(DialogChromeBuilder.CreateFooterButton("OK", () => Finish(MessageBoxResult.OK), true, false, false, 0));
                    break;
            }

            // The content is built here rather than in the constructor, so the footer matches the
            // buttons passed to this call.
            Content = DialogChromeBuilder.BuildWindowContent(Title, _content, footer, false);
            base.ShowDialog();
            return _result;
        }

        private void Finish(MessageBoxResult result)
        {
            _result = result;
            // Setting DialogResult closes the modal window. Only OK and Yes map to true, so No and
            // Cancel give false.
            DialogResult = result is MessageBoxResult.OK or MessageBoxResult.Yes;
        }
    }
}
