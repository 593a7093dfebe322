// Stand-in for the ToastNotifications library (not served by the package registry): a Notifier that
// shows each message in a small topmost WPF window stacked in a screen corner, closes it after a
// lifetime, keeps at most a given count open and runs the click action of its options.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Lifetime.Clear;
using ToastNotifications.Position;

namespace ToastNotifications
{
    /// <summary>
    /// Settings a <see cref="Notifier"/> is built with.
    /// </summary>
    public class NotifierConfiguration
    {
        public PrimaryScreenPositionProvider PositionProvider { get; set; } = new(Corner.BottomRight, 10, 10);

        public TimeAndCountBasedLifetimeSupervisor LifetimeSupervisor { get; set; } = new(TimeSpan.FromSeconds(5), MaximumNotificationCount.FromCount(5));

        public DisplayOptions DisplayOptions { get; } = new();

        public Dispatcher Dispatcher { get; set; }
    }

    /// <summary>
    /// Shows notifications as small windows.
    /// </summary>
    public class Notifier
    {
        private readonly NotifierConfiguration _configuration = new();
        private readonly List<NotificationBase> _open = [];

        /// <summary>
        /// Builds the notifier; <paramref name="configure"/> fills the configuration.
        /// </summary>
        public Notifier(Action<NotifierConfiguration> configure)
        {
            configure?.Invoke(_configuration);
        }

        /// <summary>
        /// Shows one message with a heading; runs on the configured dispatcher.
        /// </summary>
        public void Notify(string heading, string message, MessageOptions options)
        {
            var dispatcher = _configuration.Dispatcher ?? Dispatcher.CurrentDispatcher;
            dispatcher.Invoke(() => ShowCore(heading, message, options));
        }

        /// <summary>
        /// Closes the notifications the strategy picks (all of them for <see cref="ClearAll"/>).
        /// </summary>
        public void ClearMessages(ClearAll clearStrategy)
        {
            var dispatcher = _configuration.Dispatcher ?? Dispatcher.CurrentDispatcher;
            dispatcher.Invoke(() =>
            {
                foreach (var notification in _open.ToArray())
                {
                    notification.Close();
                }
            });
        }

        private void ShowCore(string heading, string message, MessageOptions options)
        {
            var notification = new NotificationBase(heading, message, options, _configuration.DisplayOptions);
            notification.Closed += (_, _) =>
            {
                _open.Remove(notification);
                Arrange();
            };

            _open.Add(notification);
            while (_open.Count > _configuration.LifetimeSupervisor.MaximumNotificationCount.Count)
            {
                _open[0].Close();
            }

            notification.Show();
            Arrange();

            // The lifetime is checked again while the mouse rests on a frozen message.
            var timer = new DispatcherTimer { Interval = _configuration.LifetimeSupervisor.NotificationLifetime };
            timer.Tick += (_, _) =>
            {
                if (options?.FreezeOnMouseEnter == true && notification.IsMouseOver)
                {
                    return;
                }

                timer.Stop();
                notification.Close();
            };
            timer.Start();
        }

        private void Arrange()
        {
            var offset = 0.0;
            for (var i = _open.Count - 1; i >= 0; i--)
            {
                var window = _open[i];
                var point = _configuration.PositionProvider.GetPosition(window.ActualWidth, window.ActualHeight, offset);
                window.Left = point.X;
                window.Top = point.Y;
                offset += window.ActualHeight + 5;
            }
        }
    }
}
