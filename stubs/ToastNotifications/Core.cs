// Stand-in for the ToastNotifications library (not served by the package registry): message options,
// display options and the notification window.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ToastNotifications.Core
{
    /// <summary>
    /// Options of one message.
    /// </summary>
    public class MessageOptions
    {
        public bool ShowCloseButton { get; set; }

        /// <summary>
        /// The message stays open while the mouse is over it.
        /// </summary>
        public bool FreezeOnMouseEnter { get; set; }

        public bool UnfreezeOnMouseLeave { get; set; }

        /// <summary>
        /// Runs when the user clicks the message.
        /// </summary>
        public Action<NotificationBase> NotificationClickAction { get; set; }
    }

    /// <summary>
    /// How notifications are displayed.
    /// </summary>
    public class DisplayOptions
    {
        public bool TopMost { get; set; } = true;

        public double Width { get; set; } = 250;
    }

    /// <summary>
    /// One notification: a small borderless window with heading, text and close button.
    /// </summary>
    public class NotificationBase : Window
    {
        public NotificationBase(string heading, string message, MessageOptions options, DisplayOptions displayOptions)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            ShowActivated = false;
            SizeToContent = SizeToContent.Height;
            Topmost = displayOptions.TopMost;
            Width = displayOptions.Width;

            var panel = new DockPanel { Margin = new Thickness(8) };
            if (options?.ShowCloseButton == true)
            {
                var close = new Button { Content = "x", Padding = new Thickness(4, 0, 4, 0), VerticalAlignment = VerticalAlignment.Top };
                close.Click += (_, _) => Close();
                DockPanel.SetDock(close, Dock.Right);
                panel.Children.Add(close);
            }

            var text = new StackPanel();
            text.Children.Add(new TextBlock { Text = heading, FontWeight = FontWeights.Bold });
            text.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(text);
            Content = panel;

            MouseLeftButtonUp += (_, args) =>
            {
                if (args.OriginalSource is not Button)
                {
                    options?.NotificationClickAction?.Invoke(this);
                }
            };
        }
    }
}
