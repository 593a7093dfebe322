/*
 * Shows a borderless progress overlay with a status line, and can be called from any thread. Every
 * public call is marshalled onto the application dispatcher and does nothing when no application
 * exists. Show builds the window lazily, which also fills the text and progress fields the other
 * methods rely on. ChangeText only updates an overlay that already exists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace ZENSANIA.DatabaseManager.Dialogs
{
    /// <summary>
    /// One overlay window is shared by all callers. It is created on the first Show and then
    /// reused until it is closed; Hide only hides it and never closes it.
    /// </summary>
    public static class LoadingBarHost
    {
        private static ProgressBar? _progressBar;
        private static TextBlock? _statusText;
        private static Window? _window;

        public static void ChangeText(string text, int? percentage = null)
        {
            Invoke(() =>
            {
                if (_window == null)
                {
                    return;
                }

                _statusText!.Text = text;
                ApplyProgress(percentage);
            });
        }

        public static void Hide()
        {
            Invoke(() => _window?.Hide());
        }

        public static void Show(string text, int? percentage = null, bool topMost = false, Window owner = null)
        {
            Invoke(() =>
            {
                if (_window == null)
                {
                    _window = CreateWindow();
                    // Clearing the field on close makes the next Show build a new window and new
                    // controls instead of touching a closed one.
                    _window.Closed += (s, e) => _window = null;
                }

                _statusText!.Text = text;
                ApplyProgress(percentage);
                _window.Topmost = topMost;

                // The owner is applied only while the window is hidden, right before it is shown;
                // calls on an already visible overlay just update text, progress and Topmost.
                if (!_window.IsVisible)
                {
                    TrySetOwner(owner);
                    _window.Show();
                }
            });
        }

        private static void ApplyProgress(int? percentage)
        {
            // A null percentage switches to an indeterminate bar. A value is set on a 0 to 100
            // bar, and WPF clamps out-of-range values, so 150 shows as full.
            _progressBar!.IsIndeterminate = !percentage.HasValue;
            if (percentage.HasValue)
            {
                _progressBar.Value = percentage.Value;
            }
        }

        private static Window CreateWindow()
        {
            _statusText = new TextBlock
            {
                Margin = new Thickness(0, 0, 0, 12),
                HorizontalAlignment = HorizontalAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
                TextAlignment = TextAlignment.Center
            };

            _progressBar = new ProgressBar
            {
                Height = 12,
                IsIndeterminate = true,
                Minimum = 0,
                Maximum = 100
            };

            var content = new StackPanel
            {
                Margin = new Thickness(24)
            };
            content.Children.Add(_statusText);
            content.Children.Add(_progressBar);

            return new Window
            {
                Content = content,
                Width = 320,
                SizeToContent = SizeToContent.Height,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Background = Brushes.White,
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1)
            };
        }

        private static void Invoke(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
            {
                return;
            }

            // On the UI thread the action runs inline; from other threads Invoke blocks the caller
            // at Send priority until the action has finished.
            if (dispatcher.CheckAccess())
            {
                action();
                return;
            }

            dispatcher.Invoke(action, DispatcherPriority.Send);
        }

        private static void TrySetOwner(Window owner)
        {
            if (owner == null || owner == _window)
            {
                return;
            }

            // WPF throws InvalidOperationException for owners it rejects, such as a window that
            // was never shown; the error is ignored and the overlay keeps its previous startup
            // location.
            try
            {
                _window!.Owner = owner;
                _window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
