/*
 * Shows WPF toast notifications from anywhere in the application through one shared notifier in
 * the bottom-right corner of the primary screen. Each toast lasts up to ten minutes, at most three
 * are shown at once, and clicking one closes it and brings the main window back. The notifier is
 * created when the class is first used and takes Application.Current's dispatcher, so a WPF
 * Application must already exist by then.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Lifetime.Clear;
using ToastNotifications.Messages;
using ToastNotifications.Position;

namespace ZENSANIA.DatabaseManager.SqlWorker.Helper
{
    public static class ToastNotificationHelper
    {

        private static readonly Notifier Notifier = new Notifier(cfg =>
        {
            cfg.PositionProvider = new PrimaryScreenPositionProvider(
                corner: Corner.BottomRight,
                offsetX: 10,
                offsetY: 10);

            cfg.DisplayOptions.TopMost = true;
            cfg.DisplayOptions.Width = 350;

            cfg.LifetimeSupervisor =
                new TimeAndCountBasedLifetimeSupervisor(
                    notificationLifetime: TimeSpan.FromMinutes(10),
                    maximumNotificationCount: MaximumNotificationCount.FromCount(3));

            cfg.Dispatcher = Application.Current.Dispatcher;
        });

        /// <summary>
        /// Hovering a toast pauses its lifetime countdown until the mouse leaves.
        /// </summary>
        private static readonly MessageOptions Options = new MessageOptions
        {
            ShowCloseButton = true,
            FreezeOnMouseEnter = true,
            UnfreezeOnMouseLeave = true,

            NotificationClickAction = n =>
            {
                n.Close();

                // Show, Normal and Activate together restore a hidden or minimized main window and
                // bring it to the front.
                if (Application.Current.MainWindow != null)
                {
                    Application.Current.MainWindow.Show();
                    Application.Current.MainWindow.WindowState = WindowState.Normal;
                    Application.Current.MainWindow.Activate();
                }
            }
        };

        public static void ClearNotifications()
        {
            Notifier.ClearMessages(new ClearAll());
        }

        public static void ShowNotification(string message, ToastType type)
        {
            // A value outside the four named members matches no case and shows nothing.
            switch (type)
            {
                case ToastType.Info:
                    Notifier.ShowInformation(message, Options);
                    break;

                case ToastType.Warning:
                    Notifier.ShowWarning(message, Options);
                    break;

                case ToastType.Error:
                    Notifier.ShowError(message, Options);
                    break;

                case ToastType.Success:
                    Notifier.ShowSuccess(message, Options);
                    break;
            }
        }
    }

    public enum ToastType
    {
        Info,
        Warning,
        Error,
        Success
    }
}
